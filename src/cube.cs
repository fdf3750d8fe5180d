/*
 * Runs one falling block in a column game: it spawns with low gravity for a short tween, then
 * drops fast and stays locked to the x where it started. On landing it becomes a solid collider,
 * and it pushes, hurts or is crushed by players depending on their ID. Other code lowers life_time
 * and then calls attacked(), which shows the damaged sprite at half life and calls Die() at zero.
 * Die() spawns effects or coins, adds to the camera FSM's shake variables and destroys the object.
 * The set_* methods must run before any collision that scores or drops coins.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using Random = UnityEngine.Random;

public class cube : MonoBehaviour
{
    /// <summary>
    /// Clips played on landing, on first reaching half life, on death of ordinary blocks, and on
    /// death of a gold block.
    /// </summary>
    [SerializeField] private AudioClip _audio_cube_down;
    [SerializeField] private AudioClip _audio_cube_rip;
    [SerializeField] private AudioClip _audio_cube_over;
    [SerializeField] private AudioClip _audio_gold_die;

    /// <summary>
    /// The PlayMaker FSM on "Main Camera", found in Start; the "shake" and "shake_time" variables
    /// there are raised on landing and on death.
    /// </summary>
    private PlayMakerFSM _FSM;
    private data_controller _data_controller;
    private game_controller _game_controller;
    private object_pool _object_pool;
    [SerializeField] private GameObject _smoke;
    [SerializeField] private GameObject _blast;
    [SerializeField] private GameObject _blast_effect;
    [SerializeField] private GameObject _Gold;

    /// <summary>
    /// Number of Gold objects a gold block spawns in Die; Start sets it to 5, replacing any
    /// inspector value.
    /// </summary>
    public int Gold_number;
    /// <summary>
    /// Sprites swapped in by gaiBianXingTai once a colour block falls below half its
    /// life_time_shangxian.
    /// </summary>
    [SerializeField] private Sprite _blue_pohuai;
    [SerializeField] private Sprite _red_pohuai;
    [SerializeField] private Sprite _yellow_pohuai;
    [SerializeField] private Sprite _green_pohuai;

    private Collider2D _collider;
    private Rigidbody2D _rigidbody;
    public Cube_ID cube_ID;
    /// <summary>
    /// Picked in Init: true gives a trigger collider plus the tween; false gives a solid collider
    /// with no tween.
    /// </summary>
    public bool is_normal = true;

    /// <summary>
    /// Current life; player_arms subtracts damage from it before calling attacked(), and attacked()
    /// compares it with half of life_time_shangxian.
    /// </summary>
    public float life_time;
    public float life_time_shangxian;
    /// <summary>
    /// gravity_main is the gravityScale used during the tween and gravity is the one used after it.
    /// </summary>
    public float gravity_main;
    public float gravity;

    /// <summary>
    /// tween_time is true while the countdown in time is running; is_tween stays true for one more
    /// frame so that Tween can apply the post-tween gravity.
    /// </summary>
    private bool tween_time;
    public bool is_tween;
    private float time;

    /// <summary>
    /// x is the column captured in Start; Update moves the block back to it every frame.
    /// </summary>
    private Vector2 move_position;
    private float x;
    /// <summary>
    /// Makes sure the damaged sprite and rip sound happen only once per block.
    /// </summary>
    private bool a_display_bool;

    public void set_data_controller(data_controller my_data)
    {
        _data_controller = my_data;
    }

    public void set_game_controller(game_controller _game)
    {
        _game_controller = _game;
    }

    public void set_object_pool(object_pool _pool)
    {
        _object_pool = _pool;
    }

    // Use this for initialization
    private void Start()
    {
        // Init reads _collider, so both components must be fetched before it runs.
        _collider = GetComponent<Collider2D>();
        _rigidbody = GetComponent<Rigidbody2D>();
        x = _rigidbody.transform.position.x;
        Init();
        // Sets gravity_main to 0.1 and gravity to 3, and keeps both lifetimes because -1 means
        // unchanged.
        cube_flush(0.1f, 3f, -1f, -1f);
        // Found by object name, so every block needs a camera named "Main Camera" that has a
        // PlayMakerFSM.
        _FSM = GameObject.Find("Main Camera").GetComponent<PlayMakerFSM>();
        Gold_number = 5;
    }

    // Update is called once per frame
    private void Update()
    {
        if (is_tween)
        {
            Tween();
        }

        // The R key destroys every block at once, because each instance checks it in its own
        // Update.
        if (Input.GetKeyDown(KeyCode.R))
        {
            Die();
        }
        
        // Both checks snap the block back to column x; together they cancel any sideways drift
        // from physics pushes and keep vertical motion.
        if (_rigidbody.velocity.x != 0)
        {
            _rigidbody.transform.position = new Vector3(x, _rigidbody.transform.position.y,_rigidbody.transform.position.z);
        }

        if (_rigidbody.transform.position.x != x)
        {
            _rigidbody.transform.position = new Vector3(x, _rigidbody.transform.position.y,_rigidbody.transform.position.z);
        }
    }

    //全体刷新
    public void cube_flush( float Gravity_main, float Gravity, float Lifetime, float Lifetime_shangxian )
    {
        // -1 is a sentinel for leaving a field alone, so none of these fields can be set to -1
        // through this method.
        if ( Gravity_main != -1 ) 
        {
            gravity_main = Gravity_main;
        }
        if ( Gravity != -1 )
        {
            gravity = Gravity;
        }
        if ( Lifetime != -1 )
        {
            life_time = Lifetime;
        }
        if ( Lifetime_shangxian != -1 )
        {
            life_time_shangxian = Lifetime_shangxian;
        }
    }

    //初始化参数
    public void Init()
    {
        // A normal block starts as a trigger, so it falls through players instead of colliding
        // with them, and its tween lasts 1 second.
        if (is_normal)
        {
            tween_time = true;
            is_tween = true;
            time = 1.0f;
            _collider.isTrigger = true;
        }
        else
        {
            tween_time = false;
            _collider.isTrigger = false;
        }
    }

    //开始缓冲过程
    void Tween()
    {
        // While tween_time is set, gravityScale is written every frame and overrides values set
        // elsewhere. Example: time 1.0 at 60 fps gives about 60 frames at gravity_main 0.1, then
        // one frame that applies gravity 3 and ends the tween.
        if (tween_time)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                tween_time = false;
            }
            _rigidbody.gravityScale = gravity_main;
        }
        else
        {
            _rigidbody.gravityScale = gravity;
            is_tween = false;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Artillery is the only Cube_ID left out here; it has its own branch in OnTriggerEnter2D
        // and does nothing while staying in a trigger.
        if (cube_ID == Cube_ID.blue || cube_ID == Cube_ID.green || cube_ID == Cube_ID.red ||cube_ID == Cube_ID.yellow|| cube_ID == Cube_ID.gold || cube_ID == Cube_ID.bomb || cube_ID == Cube_ID.iron)
        {

            // Objects on layer 9 are read as carrying player_move; any other object on that layer
            // would throw here.
            if ( collision.gameObject.layer == 9 && collision.transform.GetComponent<player_move>().Player_ID != player_move.player_ID.player3 )
            {
                float x = collision.transform.position.x;
                float y = collision.transform.position.y;
                Rigidbody2D _player_rigidbody = collision.GetComponent<Rigidbody2D>();
                // Three rays start 0.556 below the player's centre, at x offsets -0.2, 0 and +0.2,
                // and each reaches 0.535 down; a hit on any of them counts as having footing.
                if (Physics2D.Raycast(new Vector2(x, y - 0.556f), Vector2.down, 0.535f) || Physics2D.Raycast(new Vector2(x - 0.2f, y - 0.556f), Vector2.down, 0.535f) || Physics2D.Raycast(new Vector2(x + 0.2f, y - 0.556f), Vector2.down, 0.535f))
                {
                    if (is_tween)
                    {
                        _player_rigidbody.velocity = Vector2.zero;
                        // Random.Range(0, 2) with ints gives 0 or 1, so during the tween the push
                        // to the right is either 0 or 500, never to the left.
                        _player_rigidbody.AddForce(new Vector2(Random.Range(0, 2) * 500, 0));
                    }
                    else
                    {
                        _player_rigidbody.velocity = Vector2.zero;
                        _player_rigidbody.AddForce(Vector2.up * 500);
                    }
                }
            }
            // A player3 that stays inside the block crushes it, bombs included; only
            // OnTriggerEnter2D treats bombs specially.
            if ( collision.gameObject.layer == 9 && collision.transform.GetComponent<player_move>().Player_ID == player_move.player_ID.player3 )
            {
                Die();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (cube_ID == Cube_ID.blue || cube_ID == Cube_ID.green ||cube_ID == Cube_ID.red || cube_ID == Cube_ID.yellow|| cube_ID == Cube_ID.gold || cube_ID == Cube_ID.bomb || cube_ID == Cube_ID.iron)
        {

            if ( collision.gameObject.layer == 9 && collision.transform.GetComponent<player_move>().Player_ID != player_move.player_ID.player3 )
            {

                float x = collision.transform.position.x;
                float y = collision.transform.position.y;
                Rigidbody2D _player_rigidbody = collision.GetComponent<Rigidbody2D>();
                if (Physics2D.Raycast(new Vector2(x, y - 0.556f), Vector2.down, 0.535f) || Physics2D.Raycast(new Vector2(x - 0.2f, y - 0.556f), Vector2.down, 0.535f) || Physics2D.Raycast(new Vector2(x + 0.2f, y - 0.556f), Vector2.down, 0.535f))
                {
                    if (is_tween)
                    {
                        _player_rigidbody.velocity = Vector2.zero;
                        _player_rigidbody.AddForce(new Vector2(Random.Range(0, 2) * 500, 0));
                    }
                    else
                    {
                        _player_rigidbody.velocity = Vector2.zero;
                        _player_rigidbody.AddForce(Vector2.up * 500);
                    }
                    // Damage is dealt only on the first contact and only after the tween, so a
                    // block still in its slow fall pushes a player but never hurts them.
                    if (!_player_rigidbody.transform.GetComponent<player_move>().GOD_bool && !is_tween)
                    {
                        _player_rigidbody.transform.GetComponent<player_move>().send_RemoveBlood(1);
                    }
                }                    
            }            
            else if ( collision.gameObject.layer == 9 && collision.transform.GetComponent<player_move>().Player_ID == player_move.player_ID.player3 )
            {
                // A bomb kills player3 and is left standing.
                if (cube_ID == Cube_ID.bomb)
                {
                    collision.transform.GetComponent<player_move>().Die();
                }
                else
                {
                    // player3 crushes any block except a bomb. Only the four colour blocks give it
                    // score, using its own Score at base 100 and count 1.
                    Die();
                    // Die() only queues Destroy until the end of the frame, so score_show can
                    // still read this transform.
                    if (cube_ID == Cube_ID.blue || cube_ID == Cube_ID.green || cube_ID == Cube_ID.red || cube_ID == Cube_ID.yellow)
                    {
                        int _score = (int)collision.gameObject.GetComponent<player_move>().Score(100f, 1);
                        _data_controller.add_score(_score, false, true);
                        score_show(_score);
                    }
                }
            }

            else if ( collision.gameObject.layer == 8 || collision.gameObject.layer == 13 || 
                      collision.gameObject.layer == 11 || collision.gameObject.layer == 16 )
            {
                // Landing on layers 8, 13, 11 or 16: sound and camera shake, then _Trigger_false
                // makes the block solid.
                Managers._Audio.Play_sound(_audio_cube_down);
                _FSM.Fsm.Variables.FindFsmVector3("shake").Value += new Vector3(0.1f, 0.1f, 0.1f);
                _FSM.Fsm.Event("shake");
                // Smoke shows only on the first landing while the block is still a trigger.
                if (_collider.isTrigger)
                {
                    GameObject _smoke_effect = Instantiate(_smoke);
                    _smoke_effect.transform.position = new Vector3(transform.position.x, transform.position.y - 0.4f, transform.position.z);
                }
                StartCoroutine(_Trigger_false());

            }
            else if ( collision.gameObject.layer == 10 )
            {
                collision.GetComponent<Gold>().Die();
            }

        }
        else if ( cube_ID == Cube_ID.artillery )
        {
            if (collision.gameObject.layer == 9  )
            {

                GameObject _blast_effect_0 = Instantiate(_blast_effect);

                // The blast appears at a random x within 0.535 either side of this block, 0.535
                // below its centre.
                _blast_effect_0.transform.position = new Vector3(
                    Random.Range(transform.position.x - 0.535f, transform.position.x + 0.535f),
                    transform.position.y - 0.535f, 0);
                _blast_effect_0.transform.localScale *= 0.4f;

                // Artillery kills any player on layer 9, player3 included.
                collision.transform.GetComponent<player_move>().Die();

            }
            else if ( collision.gameObject.layer == 8 || collision.gameObject.layer == 11 || collision.gameObject.layer == 14 )
            {
                GameObject _blast_effect_0 = Instantiate(_blast_effect);

                _blast_effect_0.transform.position = new Vector3(
                    Random.Range(transform.position.x - 0.535f, transform.position.x + 0.535f),
                    transform.position.y - 0.535f, 0);
                _blast_effect_0.transform.localScale *= 0.4f;
                _FSM.Fsm.Variables.FindFsmVector3("shake").Value += new Vector3(0.1f, 0.1f, 0.1f);
                _FSM.Fsm.Event("shake");


                // The other block is destroyed through its own Die(), with its effects and shake;
                // a layer 8, 11 or 14 object without a cube component would throw here.
                collision.transform.GetComponent<cube>().Die();
            }
            else if ( collision.gameObject.layer == 13 )
            {

                GameObject _blast_effect_0 = Instantiate(_blast_effect);

                _blast_effect_0.transform.position = new Vector3(
                    Random.Range(transform.position.x - 0.535f, transform.position.x + 0.535f),
                    transform.position.y - 0.535f, 0);
                _blast_effect_0.transform.localScale *= 0.4f;
            }
            else if ( collision.gameObject.layer == 10 )
            {
                GameObject _blast_effect_0 = Instantiate(_blast_effect);

                _blast_effect_0.transform.position = new Vector3(
                    Random.Range(transform.position.x - 0.535f, transform.position.x + 0.535f),
                    transform.position.y - 0.535f, 0);
                _blast_effect_0.transform.localScale *= 0.4f;

                collision.transform.GetComponent<Gold>().Die();

            }
            else if ( collision.gameObject.layer == 12 )
            {
                // Layer 12 removes the artillery with Destroy alone, with no effects or shake.
                Destroy(gameObject);
            }
        }
    }

    //碰撞关闭
    IEnumerator _Trigger_false()
    {
        // Holds the block still for 0.2 seconds before it turns solid and uses gravity 3. While a
        // tween is still running, Tween rewrites gravityScale every frame.
        _rigidbody.gravityScale = 0;
        _rigidbody.velocity = new Vector2(0,0);
        yield return new WaitForSeconds(0.2f);
        _collider.isTrigger = false;
        _rigidbody.gravityScale = 3;

    }

    //收到攻击后计算是否爆炸
    public void attacked()
    {
        // Example: life_time_shangxian 3 and life_time 1.4 gives 1.4 < 1.5, so a colour block
        // switches sprite once; other IDs set no flag and skip this.
        if (life_time < life_time_shangxian / 2 && !a_display_bool )
        {
            if(cube_ID == Cube_ID.blue || cube_ID == Cube_ID.yellow || cube_ID == Cube_ID.red || cube_ID == Cube_ID.green)
            {
                Managers._Audio.Play_sound(_audio_cube_rip);
                gaiBianXingTai();
                a_display_bool = true;
            }
        }
        // Die() is called whenever life is at or below zero, even if an earlier call has already
        // queued the destroy.
        if (life_time <= 0)
        {
            Die();            
        }
    }

    public void gaiBianXingTai()
    {
        SpriteRenderer _sprite = GetComponent<SpriteRenderer>();
        if (_sprite != null)
        {
            if (cube_ID == Cube_ID.blue)
            {
                _sprite.sprite = _blue_pohuai;
            }
            else if (cube_ID == Cube_ID.red)
            {
                _sprite.sprite = _red_pohuai;
            }
            else if (cube_ID == Cube_ID.yellow)
            {
                _sprite.sprite = _yellow_pohuai;
            }
            else if (cube_ID == Cube_ID.green)
            {
                _sprite.sprite = _green_pohuai;
            }
            else
            {
                // Any other ID gets the green sprite; attacked only calls this for the four colour
                // IDs.
                _sprite.sprite = _green_pohuai;
            }
        }
    }

    //死亡销毁对象
    public void Die()
    {
        if (cube_ID == Cube_ID.gold)
        {
            Managers._Audio.Play_sound(_audio_gold_die);
            GameObject _smoke_effect = Instantiate(_smoke);
            _smoke_effect.transform.position = transform.position;
            _smoke_effect.transform.localScale *= 1.3f;

            // Each coin gets the direction (randomx, 2) with randomx in [-2, 2], times an int from
            // 150 to 199. Example: randomx 1 and 175 give force (175, 350).
            for (int i = 0; i < Gold_number; i++)
            {
                GameObject _Gold_0 = Instantiate(_Gold);

                _Gold_0.transform.position = transform.position;

                var randomx = UnityEngine.Random.Range(-2f, 2f);

                _Gold_0.GetComponent<Rigidbody2D>().AddForce(new Vector2(randomx, 2) * UnityEngine.Random.Range(150, 200));
                
                // The coin gets the same data_controller, so set_data_controller must have run on
                // this block first.
                _Gold_0.GetComponent<Gold>().set_data_controller(_data_controller);
            }
        }
        else if (cube_ID == Cube_ID.blue || cube_ID == Cube_ID.green || cube_ID == Cube_ID.red || cube_ID == Cube_ID.yellow || cube_ID == Cube_ID.iron)
        {
            GameObject _smoke_effect = Instantiate(_smoke);
            _smoke_effect.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            _smoke_effect.transform.localScale *= 1.3f;
            Managers._Audio.Play_sound(_audio_cube_over);
        }
        else if ( cube_ID == Cube_ID.bomb )
        {
            GameObject _blast_0 = Instantiate(_blast);
            _blast_0.transform.position = transform.position;
            _blast_0.transform.localScale *= 1.4f;
        }        

        // Each increase happens only while the value is below 0.5, which caps both shake values at
        // about 0.6 however many blocks die together.
        if (_FSM.Fsm.Variables.FindFsmVector3("shake").Value.x < 0.5)
        {
            _FSM.Fsm.Variables.FindFsmVector3("shake").Value += new Vector3(0.1f, 0.1f, 0.1f);
        }

        if ( _FSM.Fsm.Variables.FindFsmFloat("shake_time").Value < 0.5f )
        {
            _FSM.Fsm.Variables.FindFsmFloat("shake_time").Value += 0.1f;
        }

        _FSM.Fsm.Event("shake");

        Destroy(gameObject);
    }
    //展示评价
    public void score_show(float Score)
    {
        // Does nothing when set_object_pool was never called.
        if (_object_pool)
        {
           GameObject _grade = _object_pool.grade_pool_start();
            _grade.SetActive(true);
            _grade.GetComponent<grade>().show(Score);
            // Placed 0.4 above the block at z -1.
            _grade.transform.position = new Vector3(transform.position.x, transform.position.y + 0.4f, -1);

            _grade.GetComponent<PlayMakerFSM>().Fsm.Event("start");

           TextMesh _text0 = _grade.GetComponent<TextMesh>();
            _text0.color = new Color(_text0.color.r,_text0.color.g,_text0.color.b,255);
        }
    }

    /// <summary>
    /// Only blue, green, red and yellow score and show the damaged sprite; gold drops coins, bomb
    /// kills player3 on contact, and artillery uses its own trigger branch.
    /// </summary>
    public enum Cube_ID
    {
        green = 0,
        yellow=1,
        blue=2,
        red=3,
        artillery=4,
        gold=5,        
        bomb=6,
        iron=7
    }

    public void Stop()
    {
        if (_rigidbody)
        {
        }
    }
}
