/*
 * Drives one playable character in a 2D cube-breaking game. It takes joystick and button input,
 * moves the Rigidbody2D by setting its position, jumps after probing for ground, fires pooled
 * projectiles or punches cubes, and tracks life and invulnerability. Start instantiates the touch
 * controls, hands this component to each of them, and applies per-character stat multipliers.
 * Update runs the attack cooldown, the post-leap and blink timers, and feeds the animator, while
 * the input handlers only set flags and apply physics. set_data_controller and set_object_pool
 * must be called before the first attack or blink, because those paths use the stored references,
 * and life changes go out as ADD_BLOOD and REMOVE_BLOOD broadcasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class player_move : MonoBehaviour {

    /// <summary>
    /// Sound clips played through Managers._Audio.Play_sound for jumping, each character's attack,
    /// taking damage and dying.
    /// </summary>
    [SerializeField]
    private AudioClip
    _audio_player_leap,
    _audio_player1_attack,
    _audio_player2_attack,
    _audio_player3_attack,
    _audio_player4_attack,
    _audio_player_hrut,
    _audio_player_die,
    _audio_player_attacked,
    _audio_player4_skill;


    [SerializeField]
    private GameObject _player_away;

    /// <summary>
    /// Seconds that is_leap stays true after a jump so the player4 animator's leap flag lasts long
    /// enough to show; Update counts it down and resets it to 0.5.
    /// </summary>
    private float player4_leap_time=0.5f;
    /// <summary>
    /// Prefab of the touch-control canvas; Start instantiates it and keeps the copy in easy_touch,
    /// which Die destroys one second after death.
    /// </summary>
    [SerializeField]
    private GameObject _easy_touch;

    [HideInInspector]
    public GameObject easy_touch;
    /// <summary>
    /// Filled from outside by set_data_controller and set_object_pool; projectiles, cube scoring,
    /// afterimages and popups all use these references.
    /// </summary>
    private data_controller _data_controller;
    private object_pool _object_pool;

    public void set_data_controller(data_controller data)
    {
        _data_controller = data;
    }
    public void set_object_pool(object_pool _pool)
    {
        _object_pool = _pool;
    }


    /// <summary>
    /// Reset to 1 whenever the player lands on a solid cube, in OnCollisionEnter2D.
    /// </summary>
    [HideInInspector]
    public int god_num=1;
    /// <summary>
    /// players state
    /// </summary>

    //player 'ID
    public enum player_ID
    {
        player1,
        player2,
        player3,
        player4
    }

    /// <summary>
    /// Cleared by Die; Move, leap and Attack do nothing once it is false.
    /// </summary>
    public bool is_live;
    private GameObject arms;
    private GameObject _Away;
    // players life and speed
    public int life_time_imit;

    
    public float speed_imit;
    public float power_imit;
    public float gravity_imit;
    
    /// <summary>
    /// Current life; send_RemoveBlood lowers it and clamps it at 0, and send_AddBlood refills it to
    /// life_time_imit.
    /// </summary>
    public int  life_time;

    public float move_speed;
    public float leap_size;
    public float gravity_size;
    public float arms_power;
    public float ballistic_speed;
    /// <summary>
    /// Cooldown length in seconds, copied into the attack_speed countdown; is_attack clears once
    /// 30% of it has elapsed.
    /// </summary>
    public float Attack_speed;
    /// <summary>
    /// Invulnerability flag: while it is true Die returns without effect and leap skips its
    /// cube-only ground check.
    /// </summary>
    public bool GOD_bool;

    private Rigidbody2D _rigidbody2d;
    [HideInInspector]
    public Animator _animator;

    private bool is_move;
    private bool is_leap;
    private bool is_attack;
    /// <summary>
    /// True from an attack until the cooldown countdown reaches zero; Attack refuses to fire while
    /// it is set.
    /// </summary>
    private bool attack_time;
    private float attack_speed;


    
    /// <summary>
    /// Armed by every ground jump and spent by player2's single mid-air jump.
    /// </summary>
    private bool Even_jump;

    //player4 闪现 blink
    private bool is_blink;
    private float blink_time;
    /// <summary>
    /// Speed before a blink tripled it; Update restores move_speed from this when blink_time runs
    /// out.
    /// </summary>
    private float move_speed_copy;


    /// <summary>
    /// While true the player is held: Move turns stick pushes into struggling, and Attack and leap
    /// are blocked.
    /// </summary>
    private bool away;
    /// <summary>
    /// Reduced by 0.5 for each counted push while held.
    /// </summary>
    private float away_time;
    /// <summary>
    /// Side the next counted push must come from; null lets either side count first.
    /// </summary>
    private string away_Struggle;
    // arms prefabs
    [SerializeField]
    private GameObject _player1_arms;
    [SerializeField]
    private GameObject _player2_arms;
    [SerializeField]
    private GameObject _player4_arms;

    //arms pool
    List<GameObject> Pool_object_arms;



    // Player 1
    public player_ID Player_ID;

	// Use this for initialization
	void Start () {

        is_leap = false;
        is_move = false;
        is_attack = false;
        attack_time = false;
        Even_jump = false;
        is_live = true;

        // Any inspector value of life_time_imit is overwritten here, so every character starts
        // with 10 life.
        life_time_imit = 10;
        life_time = life_time_imit;

        is_blink = false;
        blink_time = 0.4f;
        GOD_bool = false;
        _rigidbody2d = GetComponent<Rigidbody2D>();
        //debug the gravity_size is not zero
        if (gravity_size != 0)
        {
            // A gravity_size of zero leaves the Rigidbody2D's own gravity scale in place.
            _rigidbody2d.gravityScale = gravity_size;
        }
        _animator = GetComponent<Animator>();

        attack_speed = Attack_speed;

        Pool_object_arms = new List<GameObject>();

        //控制器初始化
        easy_touch = Instantiate(_easy_touch);
        // Each control receives this component so its input can call back into this character.
        easy_touch.GetComponentInChildren<joystick>().set_player_move(this);
        easy_touch.GetComponentInChildren<leap_button>().set_player_move(this);
        easy_touch.GetComponentInChildren<attack_botton>().set_player_move(this);
        easy_touch.GetComponentInChildren<skill_button>().set_player_move(this);
        easy_touch.name = "EasyTouchControlsCanvas";

        //玩家特性初始化
        switch (Player_ID)
        {
            case player_ID.player1:
                break;
            case player_ID.player2:
                // The multipliers stack on the inspector or player_flush values; for example a
                // move_speed of 3 becomes 4.8 for player2 and 4.2 for player3, while player1 keeps
                // its base stats.
                leap_size *= 1.1f;
                move_speed *= 1.6f;
                break;
            case player_ID.player3:
                arms_power *= 1.4f;
                move_speed *= 1.4f;
                break;
            case player_ID.player4:
                arms_power *= 1.4f;
                break;
            default:
                break;
        }
        // This starts after gravity_size has been applied, so the coroutine captures that scale
        // and later restores it.
        StartCoroutine(start_bug());
	}

    IEnumerator start_bug()
    {
        // Holds gravity at 1 for the first half second after spawning, then puts back the scale
        // captured when the coroutine began.
        float _gravity = _rigidbody2d.gravityScale;
        _rigidbody2d.gravityScale = 1;
        yield return new WaitForSeconds(0.5f);
        _rigidbody2d.gravityScale = _gravity;
    }
	// Update is called once per frame
	void Update () {

        //点击开始打印数据
        if (Input.GetKeyDown(KeyCode.Y))
        {
            // The Y, N and M keys log the stats, refill life and take 2 life, independent of the
            // touch controls.
            Debug.Log("移动速度:"+move_speed+"攻击力"+ arms_power);
        }

        //测试
        if (Input.GetKeyDown(KeyCode.N)) {
            send_AddBlood();
        }

        if(Input.GetKeyDown(KeyCode.M))
        {
            send_RemoveBlood();
        }
        if (attack_time)
        {
            // attack_speed counts down from Attack_speed; with Attack_speed 1, is_attack clears
            // after 0.3 s, when 0.7 is left, and a new attack is allowed after 1 s, when the
            // countdown resets.
            attack_speed -= Time.deltaTime;
            if (attack_speed <= Attack_speed * 0.7f)
            {
                is_attack = false;
                if (attack_speed <= 0)
                {
                    attack_time = false;
                    attack_speed = Attack_speed;
                }
            }
        }

        if (is_leap)
        {
            // Holds is_leap for 0.5 s after a jump, then resets the timer for the next jump.
            player4_leap_time -= Time.deltaTime;
            if (player4_leap_time < 0)
            {
                is_leap = false;
                player4_leap_time = 0.5f;
            }
        }
        // 目前player1和player2一样无攻击状态，
        if (Player_ID == player_ID.player1 || Player_ID == player_ID.player2)
        {
            // Each character drives different animator bools: player1 and player2 set only move,
            // player3 also sets attack, and player4 also sets leap.
            _animator.SetBool("move", is_move);
        }
        else if (Player_ID == player_ID.player3)//player3是唯一的攻击动画
        {
            _animator.SetBool("move", is_move);
            _animator.SetBool("attack", is_attack);
        }
        else
        {
            _animator.SetBool("move", is_move);
            _animator.SetBool("leap", is_leap);
        }

        if (is_blink)
        {
            // blink_time counts down from the 0.4 set by Blink; on expiry the saved speed is
            // restored and is_blink is cleared, which also ends blink_realize's loop.
            if (blink_time > 0)
            {
                blink_time -= Time.deltaTime;
            }
            else
            {
                is_blink = false;
                move_speed = move_speed_copy;
            }
        }

    }

    // 动画事件函数，结束移动动画
    public void move_over()
    {
        // Called from an animation event; Move sets is_move true again on the next stick input.
        is_move = false;
    }

    // 攻击函数
    public void Attack()
    {
        // Blocked while dead, paused at timeScale 0, held, or during the cooldown; an accepted
        // attack clears the move and leap flags before dispatching by character.
        if (is_live && !attack_time && Time.timeScale != 0 && !away)
        {
            is_move = false;
            is_leap = false;
            attack_time = true;
            is_attack = true;

            if (Player_ID == player_ID.player1) //ball
            {
                player1_attack();
            }

            else if (Player_ID == player_ID.player2) //laser
            {
                player2_attack();
            }

            else if (Player_ID == player_ID.player3) //punch
            {
                player3_attack();
            }

            else //rock   
            {
                player4_attack();
            }
        }
    }

    //跳函数
    public void leap()
    {
        if (is_live && Time.timeScale != 0 && !away)
        {
            Vector2 pos = _rigidbody2d.position;
            // Three short downward rays start 0.556 below the centre, at x, x-0.2 and x+0.2, and
            // any hit counts as standing on ground.
            if (Physics2D.Raycast(new Vector2(pos.x, pos.y - 0.556f), Vector2.down, 0.05f) || Physics2D.Raycast(new Vector2(pos.x - 0.2f, pos.y - 0.556f), Vector2.down, 0.05f) || Physics2D.Raycast(new Vector2(pos.x + 0.2f, pos.y - 0.556f), Vector2.down, 0.05f))
            {
                
                Managers._Audio.Play_sound(_audio_player_leap);
                // Outside invulnerability, the first probe that hit, checked centre then left then
                // right, must land on a collider whose tag contains cube, or the jump is dropped
                // after the sound has already played.
                if (!GOD_bool)//当是无敌状态时跳不为方块
                {
                    if (Physics2D.Raycast(new Vector2(pos.x, pos.y - 0.556f), Vector2.down, 0.05f))
                    {
                        if (!Physics2D.Raycast(new Vector2(pos.x, pos.y - 0.556f), Vector2.down, 0.05f).collider.tag.Contains("cube"))
                        {
                            return;
                        }
                    }
                    else if (Physics2D.Raycast(new Vector2(pos.x - 0.2f, pos.y - 0.556f), Vector2.down, 0.05f))
                    {
                        if (!Physics2D.Raycast(new Vector2(pos.x - 0.2f, pos.y - 0.556f), Vector2.down, 0.05f).collider.tag.Contains("cube"))
                        {
                            return;
                        }
                    }
                    else if (Physics2D.Raycast(new Vector2(pos.x + 0.2f, pos.y - 0.556f), Vector2.down, 0.05f))
                    {
                        if (!Physics2D.Raycast(new Vector2(pos.x + 0.2f, pos.y - 0.556f), Vector2.down, 0.05f).collider.tag.Contains("cube"))
                        {
                            return;
                        }
                    }
                }

                is_move = false;
                is_leap = true;

                // Zeroing vertical velocity first gives every jump the same height regardless of
                // the current fall speed, and leap_size is then applied as one force.
                _rigidbody2d.velocity = new Vector2(_rigidbody2d.velocity.x, 0);
                _rigidbody2d.AddForce(new Vector2(0, leap_size));


                // Arms player2's one extra jump; no other character reads this flag.
                Even_jump = true;
            }
            else if (Player_ID == player_ID.player2 && Even_jump)
            {
                // Only player2 can jump in the air, and only once per ground jump, because this
                // clears Even_jump.
                Managers._Audio.Play_sound(_audio_player_leap);
                _rigidbody2d.velocity = new Vector2(_rigidbody2d.velocity.x, 0);
                _rigidbody2d.AddForce(new Vector2(0, leap_size));
                Even_jump = false;
            }
        }
    }

    /// 落的时候重力缓和
    public void les_land_sped()
    {
        // player4 only: while moving downward gravity drops to 0.1 for a slow fall, and while
        // rising or still it returns to gravity_size unless that is 0.
        if (Player_ID == player_ID.player4)
        {
            if (_rigidbody2d.velocity.normalized.y < 0)
                _rigidbody2d.gravityScale = 0.1f;
            else if (gravity_size != 0)
                _rigidbody2d.gravityScale = gravity_size;

        }

    }
    /// 落的时候重力恢复
    public void reg_land_sped()
    {
        if (Player_ID == player_ID.player4)
        {
            // Sets a fixed gravity scale of 4 for player4 rather than gravity_size.
            _rigidbody2d.gravityScale = 4f;

        }
    }

    //移动函数
    public void Move(float x)
    {
        // x is the horizontal stick value, negative for left; the body is moved by writing its
        // position each call, not through velocity.
        if (is_live)
        {
            if (!away)
            {
                if (Time.timeScale != 0)
                {
                    Vector2 pos = _rigidbody2d.position;

                    if (x < 0)
                    {

                        is_move = true;
                        // Wall probe 0.1 long just past the left edge: a hit on layer 8 or 11
                        // blocks the step, and a hit on any other layer still allows a full step
                        // whatever the stick tilt.
                        RaycastHit2D hit = Physics2D.Raycast(new Vector2(pos.x - 0.3001f, pos.y), Vector2.left, 0.1f);
                        if (hit)
                        {
                            if (hit.collider.gameObject.layer == 8 || hit.collider.gameObject.layer == 11)
                            {
                                //限制其左移动
                            }
                            else
                            {
                                pos.x += -move_speed * Time.fixedDeltaTime;
                            }
                        }
                        else
                        {
                            // With nothing ahead the step depends on tilt: with move_speed 3 and
                            // fixedDeltaTime 0.02, x below -0.5 moves 0.06, x between -0.5 and
                            // -0.1 moves 0.03, and a smaller tilt moves nothing although is_move
                            // stays true.
                            if (x < -0.5)
                            {
                                pos.x -= move_speed * Time.fixedDeltaTime;
                            }
                            else if (x < -0.1)
                            {
                                pos.x -= (move_speed * Time.fixedDeltaTime)*0.5f;
                            }
                        }
                        if (!is_attack)
                        {
                            // Facing is flipped by a 180 degree turn around Y, except while an
                            // attack is showing, so the attack keeps its direction.
                            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        }
                    }
                    if (x > 0)
                    {
                        is_move = true;
                        RaycastHit2D hit = Physics2D.Raycast(new Vector2(pos.x + 0.3001f, pos.y), Vector2.right, 0.1f);

                        if (hit)
                        {
                            if (hit.collider.gameObject.layer == 8 || hit.collider.gameObject.layer == 11)
                            {
                                //限制其右移动
                            }
                            else
                            {
                                pos.x += move_speed * Time.fixedDeltaTime;
                            }
                        }
                        else
                        {
                            if (x > 0.5)
                            {
                                pos.x += move_speed * Time.fixedDeltaTime;
                            }
                            else if (x > 0.1)
                            {
                                pos.x += (move_speed * Time.fixedDeltaTime)*0.5f;
                            }
                        }
                        if (!is_attack)
                        {
                            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        }
                    }

                    // Releasing A or D clears is_move for keyboard play.
                    if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
                    {
                        is_move = false;
                    }


                    // The position is written back once, after the move has adjusted it.
                    _rigidbody2d.position = pos;
                }
            }
            else         //玩家被抓住
            {
                // While held, each hard push beyond 0.7 cuts away_time by 0.5 only if it comes
                // from the other side than the last counted one; for example left, left, right
                // counts two pushes.
                if (x < -0.7f)
                {
                    if (away_Struggle == null || away_Struggle == "left")
                    {
                        away_time -= 0.5f;
                        away_Struggle = "right";
                    }
                }
                if (x > 0.7f)
                {
                    if (away_Struggle == null || away_Struggle == "right")
                    {
                        away_time -= 0.5f;
                        away_Struggle = "left";
                    }
                }
            }
        }
    }

    //player1 的攻击 发射球体
    void player1_attack()
    {
        
        // The first 11 shots each instantiate a projectile and add it to Pool_object_arms; after
        // that, an inactive pooled projectile is reactivated instead of a new one being created.
        Managers._Audio.Play_sound(_audio_player1_attack);

        if (Pool_object_arms.Count > 10)
        {
            for (int i = 0; i < Pool_object_arms.Count; i++)
            {
                if (!Pool_object_arms[i].activeInHierarchy)
                {
                    arms = Pool_object_arms[i];
                    arms.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            arms = Instantiate(_player1_arms);

            // A new projectile receives the data controller, the object pool and this player
            // before its first use.
            player_arms _player_arms = arms.GetComponent<player_arms>();
            _player_arms.set_data_controller(_data_controller);
            _player_arms.set_object_pool(_object_pool);
            _player_arms.set_player_move(this);

            Pool_object_arms.Add(arms);

        }

        // Identity rotation means facing right, so the projectile spawns 0.56 ahead on the side
        // the player faces, 0.1 below the centre.
        if (transform.rotation == Quaternion.Euler(Vector3.zero))
        {
            arms.transform.position = new Vector3(transform.position.x + 0.56f, transform.position.y - 0.1f, transform.position.z);
        }
        else
        {
            arms.transform.position = new Vector3(transform.position.x - 0.56f, transform.position.y - 0.1f, transform.position.z);
        }
        arms.transform.rotation = transform.rotation;
        // Parented under the object named Game, which is looked up by name on every shot.
        arms.transform.parent = GameObject.Find("Game").transform;
        player_arms arms_player = arms.GetComponent<player_arms>();
        // Speed and power are copied when the shot fires, so later prop upgrades affect only later
        // shots.
        arms_player.speed = ballistic_speed;
        arms_player.power = arms_power;

    }

    // player2 的攻击 发射激光
    void player2_attack()
    {
        // Same pooling and spawn placement as player1_attack, using the player2 projectile prefab.
        Managers._Audio.Play_sound(_audio_player2_attack);
        if (Pool_object_arms.Count > 10)
        {
            for (int i = 0; i < Pool_object_arms.Count; i++)
            {
                if (!Pool_object_arms[i].activeInHierarchy)
                {
                    arms = Pool_object_arms[i];
                    arms.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            arms = Instantiate(_player2_arms);

            player_arms _player_arms = arms.GetComponent<player_arms>();

            _player_arms.set_data_controller(_data_controller);
            _player_arms.set_object_pool(_object_pool);
            _player_arms.set_player_move(this);


            Pool_object_arms.Add(arms);

        }

        if (transform.rotation == Quaternion.Euler(Vector3.zero))
        {
            arms.transform.position = new Vector3(transform.position.x + 0.56f, transform.position.y - 0.1f, transform.position.z);
        }
        else
        {
            arms.transform.position = new Vector3(transform.position.x - 0.56f, transform.position.y - 0.1f, transform.position.z);
        }
        arms.transform.rotation = transform.rotation;
        arms.transform.parent = GameObject.Find("Game").transform;
        player_arms arms_player = arms.GetComponent<player_arms>();
        arms_player.speed = ballistic_speed;
        arms_player.power = arms_power;


    }

    // player3 的攻击 枪击砖片
    void player3_attack()
    {
        // A punch with no projectile: a 0.3 ray from just past the facing edge, with layer 9
        // masked out, picks the cube to hit.
        Managers._Audio.Play_sound(_audio_player3_attack);

        RaycastHit2D hit;
        // rotation.y is the quaternion component, which is 0 when facing right and 1 after the 180
        // degree turn Move applies for facing left.
        if (transform.rotation.y == 0)
        {
            hit = Physics2D.Raycast(new Vector2(transform.position.x + 0.3001f, transform.position.y), Vector2.right, 0.3f, ~(1 << 9));
        }
        else
        {
            hit = Physics2D.Raycast(new Vector2(transform.position.x - 0.3001f, transform.position.y), Vector2.left, 0.3f, ~(1 << 9));
        }

        if (hit)
        {
            // Only layer 8 or 11 objects that carry a cube component with one of these five colour
            // IDs take damage.
            if (hit.transform.gameObject.layer == 8 || hit.transform.gameObject.layer == 11)//判断是否为可破坏平台
                    {
                cube _cube = hit.transform.GetComponent<cube>();
                if (_cube)
                {
                    if (_cube.cube_ID == cube.Cube_ID.blue || _cube.cube_ID == cube.Cube_ID.green || _cube.cube_ID == cube.Cube_ID.red || _cube.cube_ID == cube.Cube_ID.yellow || _cube.cube_ID == cube.Cube_ID.gold)//cube_ID==cube.Cube_ID.blue代表不是窜动状态
                    {
                        // The code treats the first entry of the list from player_arms.blow as the
                        // centre cube and the rest as its group.
                        List<cube> cube_list = player_arms.blow(hit);
                        cube _cube_center = cube_list[0];
                        if (cube_list.Count == 1)//点击情况一
                        {

                            //血量衰减
                            _cube_center.life_time -= arms_power;

                            if (_cube_center.life_time <= 0)
                            {
                                _data_controller.add_score((int)Score(100f, cube_list.Count));
                                _cube.score_show((int)Score(100,cube_list.Count));
                            }

                            _cube_center.attacked();
                        }
                        else if (cube_list.Count > 1)//点击情况2
                        {
                            
                            for (int i = 0; i < cube_list.Count; i++)
                            {
                                if (i == 0)
                                {
                                    // Damage is arms_power divided by half the group size: with 4
                                    // cubes and power 1.4 each takes 0.7, so a group of 2 takes
                                    // full power and larger groups take less each.
                                    _cube_center.life_time -= arms_power / ((float)cube_list.Count / 2);
                                }
                                else
                                {
                                    cube _cube_near = cube_list[i];
                                    // The centre is damaged first, at index 0, so once its life is
                                    // down every other cube is set to 0 life and broken with it.
                                    if (_cube_center.life_time <= 0)
                                    {
                                        _cube_near.life_time = 0;
                                        _cube_near.attacked();
                                    }
                                    else
                                    {
                                     
                                            _cube_near.life_time -= arms_power / ((float)cube_list.Count / 2);
                                    
                                        if (_cube_near.life_time <= 0)
                                        {
                                            // A chained cube whose life drops to zero here
                                            // breaks, even though the first cube lives on.
                                            _cube_near.attacked();
                                            continue;
                                        }
                                        else
                                        {
                                            _cube_near.attacked();
                                        }
                                    }
                                }
                                
                            }
                            if(_cube_center.life_time<=0)
                            {
                                // A broken group scores Score(100, count), for example 160 for 4
                                // cubes and 810 for 9.
                                int _score = (int)Score(100f, cube_list.Count);
                                _data_controller.add_score(_score, false, true);
                                _cube.score_show(_score);

                                // The popup is shown by the object named player, found by name,
                                // which need not be this component.
                                GameObject.Find("player").GetComponent<player_move>().Evaluate_show(cube_list.Count);
                                
                                // Groups of 9 or more refill life, and groups of 5 to 8 ask
                                // game_controller for a prop.
                                if (cube_list.Count >= 9)
                                {
                                    send_AddBlood();
                                }
                                else if(cube_list.Count>=5)
                                {
                                    GameObject.Find("Game").GetComponent<game_controller>().Create_prop();
                                }
                            }
                            _cube_center.attacked();
                        }
                    }
                }
            }
        }
    }

    // player4 的攻击 发射岩石
    void player4_attack()
    {
        // Same pooling as player1_attack, using the player4 prefab and spawning 0.18 below the
        // centre instead of 0.1.
        Managers._Audio.Play_sound(_audio_player4_attack);
        if (Pool_object_arms.Count > 10)
        {
            for (int i = 0; i < Pool_object_arms.Count; i++)
            {
                if (!Pool_object_arms[i].activeInHierarchy)
                {
                    arms = Pool_object_arms[i];
                    arms.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            arms = Instantiate(_player4_arms);
            player_arms _player_arms = arms.GetComponent<player_arms>();
            _player_arms.set_data_controller(_data_controller);
            _player_arms.set_object_pool(_object_pool);
            _player_arms.set_player_move(this);

            Pool_object_arms.Add(arms);

        }

        if (transform.rotation == Quaternion.Euler(Vector3.zero))
        {
            arms.transform.position = new Vector3(transform.position.x + 0.56f, transform.position.y - 0.18f, transform.position.z);
        }
        else
        {
            arms.transform.position = new Vector3(transform.position.x - 0.56f, transform.position.y - 0.18f, transform.position.z);
        }
        arms.transform.rotation = transform.rotation;
        arms.transform.parent = GameObject.Find("Game").transform;
        player_arms arms_player = arms.GetComponent<player_arms>();
        arms_player.speed = ballistic_speed;
        arms_player.power = arms_power;
        



    }


    //闪现，持续0.4秒
    public void Blink()
    {
        // player4 only, and not while already blinking: speed is tripled for 0.4 s, which Update
        // counts down.
        if (Player_ID==player_ID.player4&&!is_blink)
        {
            is_blink = true;
            blink_time = 0.4f;
            move_speed_copy = move_speed;
            move_speed *= 3;
            StartCoroutine(blink_realize());
            
        }
    }
    IEnumerator blink_realize()
    {
        
        // Drops a pooled afterimage at the player every 0.05 s until Update clears is_blink, which
        // gives about eight afterimages per blink.
        while(is_blink)
        {
            GameObject idol=  _object_pool.idol_pool_start();
            idol.transform.position = this.transform.position;
            idol.transform.rotation = this.transform.rotation;
            idol.GetComponent<player4_idol>().Color_a_lerp(1f);
            yield return new WaitForSeconds(0.05f);
        }
    }


    public void player3_skill()
    {
    }




    void attacked(float damage)
    {

    }



    //刷新人物属性函数
    public void player_flush(float move, float leap, float gravity, float attack, float ballistic, float power)
    {
        // An argument of -1 leaves that stat unchanged.
        if (move != -1)
            move_speed = move;
        if (leap != -1)
            leap_size = leap;
        if (gravity != -1)
        {
            gravity_size = gravity;

            // The Rigidbody2D is fetched here if Start has not run yet; values set before Start
            // still receive Start's per-character multipliers.
            if (_rigidbody2d)
            {
                _rigidbody2d.gravityScale = gravity_size;
            }
            else
            {
                _rigidbody2d = GetComponent<Rigidbody2D>();
                _rigidbody2d.gravityScale = gravity_size;
            }
        }
        if (attack != -1)
            Attack_speed = attack;
        if (ballistic != -1)
            ballistic_speed = ballistic;
        if (power != -1)
            arms_power = power;
    }

    //词条死亡函数
    public void Die()
    {
        // Ignored while invulnerable, which can leave life_time at 0; the end of either
        // invulnerability coroutine calls Die again in that case.
        if (!GOD_bool)
        {
            Managers._Audio.Play_sound(_audio_player_die);
            // Disabling the collider and clearing is_live stop further hits and input before the
            // delayed destruction: the controls after 1 s and the player after 3 s.
            GetComponent<BoxCollider2D>().enabled = false;
            is_live = false;

            GameObject.Find("game_controller").GetComponent<button_controller>().game_over();
            if (easy_touch)
                Destroy(easy_touch, 1f);
            Destroy(this.gameObject, 3f);
        }
        
    }
    public void Away()
    {
       

    }
    //元素球伤害计算
    public float Score(float Base,float count)
    {
        // Grows with the square of count, Base * count * count / 10, so Base 100 with count 5
        // gives 250; because count is a float, count / 10 is not truncated.
        return Base * count * (count / 10);
    }

    #region 无敌时间
    //开启无敌状态和无敌协程
    public void open_GOD_player3()
    {
        GOD_bool = true;
        Debug.Log("无敌开启3");
        // Stopping the routine by name first means a second call restarts the full 3 s instead of
        // running two routines at once.
        StopCoroutine("GOD_time_player3");
        StartCoroutine("GOD_time_player3");
    }
    IEnumerator GOD_time_player3()
    {
        // Six 0.5 s steps alternate a yellow and a grey tint for 3 s of invulnerability, then the
        // sprite returns to white.
        SpriteRenderer _player = GetComponent<SpriteRenderer>();
        int change_color = 0;
        int god_time = 6;
        for (int i = 0; i < god_time; i++)
        {
            if (change_color == 0)
            {
                _player.color = new Color32(255, 248, 0, 255);
                change_color = 1;
            }
            else
            {
                _player.color = new Color32(171, 171, 171, 255);
                change_color = 0;
            }
            yield return new WaitForSeconds(0.5f);
        }
        _player.color = new Color32(255, 255, 255, 255);
        GOD_bool = false;
        // A death that invulnerability postponed is carried out here if life is still 0.
        if (life_time == 0)
        {
            Die();
        }
        Debug.Log("无敌开始3");

    }


    public void open_GOD()
    {
        GOD_bool = true;
        Debug.Log("无敌开始");
        // Stops only GOD_time, not GOD_time_player3; whichever routine ends first clears GOD_bool.
        StopCoroutine("GOD_time");
        StartCoroutine("GOD_time");
    }
    IEnumerator GOD_time()
    {
        SpriteRenderer _player = GetComponent<SpriteRenderer>();
        int change_color = 0;
        // 16 half-second steps give 8 s of invulnerability; player3 gets 12.5 s and player4 2 s.
        int god_time = 16;
        if (Player_ID == player_ID.player3)
        {
            god_time = 25;
        }
        if (Player_ID == player_ID.player4)
        {
            god_time = 4;
        }
        for (int i = 0; i < god_time; i++)
        {
            if (change_color == 0)
            {
                _player.color = new Color32(255, 248, 0,255);
                change_color = 1;
            }
            else
            {
                _player.color = new Color32(171, 171, 171, 255);
                change_color = 0;
            }
            yield return new WaitForSeconds(0.5f);
        }
        _player.color = new Color32(255, 255, 255, 255);
        GOD_bool = false;
        if (life_time == 0)
        {
            Die();
        }
        Debug.Log("无敌开始");

    }
    #endregion

    #region 道具函数集
    public string add_move_speed(float number)//+0.4
    {
        // The cap is checked before adding, so speed can end above 5: 4.9 plus 0.4 gives 5.3. The
        // returned text reports the outcome.
        if (move_speed < 5f)
        {
            move_speed += number;
            Debug.Log("移动速度增加");
            return "SPEED UP";
        }
        return "SPEED MAX";
    }

    public string add_arms_power(float number)//+0.2
    {
        // Same cap-before-add rule: 2.9 plus 0.2 gives 3.1.
        if (arms_power < 3f)
        {
            arms_power += number;
            Debug.Log("威力增加");
            return "POWER UP";
        }
        return "POWER MAX";
    }

    public string add_gravity_leap_size()//+0.5 +50
    {
        // While gravity_size is below 6, each call adds 0.5 gravity and 50 leap force together and
        // applies the new gravity at once.
        if (gravity_size < 6)
        {
            gravity_size += 0.5f;
            if (_rigidbody2d)
            {
                _rigidbody2d.gravityScale = gravity_size;
            }
            else
            {
                _rigidbody2d = GetComponent<Rigidbody2D>();
                _rigidbody2d.gravityScale = gravity_size;
            }

            leap_size += 50;
            Debug.Log("跳跃下落速度变快");
            return "SPL UP";
        }
        return "SPL MAX";
    }

    public void send_AddBlood()
    {
        // Refills life to the maximum rather than by an amount, then broadcasts the new value.
        life_time = life_time_imit;
        Messenger<int>.Broadcast("ADD_BLOOD", life_time);
    }
    public void send_RemoveBlood()
    {
        Managers._Audio.Play_sound(_audio_player_hrut);
        // Life above 1 loses 2, and with 1 or 0 left the player dies; for example 3 goes to 1, and
        // the next hit takes it to 0.
        if (life_time > 1)
        {
            life_time -= 2;
            
            if (life_time<=0)
            {
                life_time = 0;
                Die();
                Debug.Log("血量到零，死亡");
            }
            // The broadcast carries the clamped value, so listeners never receive a negative life.
            Messenger<int>.Broadcast("REMOVE_BLOOD", life_time);
            Debug.Log("减血");
            
        }
        else
        {
            life_time = 0;
            Messenger<int>.Broadcast("REMOVE_BLOOD", life_time);
            Die();
            Debug.Log("血量到零，死亡");
        }

    }

    public void send_RemoveBlood(int life)
    {
        // Same as the two-point hit but with a caller-chosen amount; with 1 or less life left, any
        // amount kills.
        Managers._Audio.Play_sound(_audio_player_hrut);
        if (life_time > 1)
        {
            life_time -= life;
            if (life_time <= 0)
            {
                life_time = 0;
                Die();
                Debug.Log("血量到零，死亡");
            }
            Messenger<int>.Broadcast("REMOVE_BLOOD", life_time);
            Debug.Log("减血");
        }
        else
        {
            life_time = 0;
            Messenger<int>.Broadcast("REMOVE_BLOOD", life_time);
            Die();
            Debug.Log("血量到零，死亡");
        }

    }

    //提示部分
    public void Evaluate_show(int count)
    {
        
        // Takes a pooled popup, places it 0.4 above the player at z -1, starts it through its
        // PlayMaker FSM start event and tints it red.
        GameObject evaluate= _object_pool.evaluate_pool_start();
        evaluate.SetActive(true);
        evaluate.GetComponent<evaluate>().show(count);
        evaluate.transform.position = new Vector3(transform.position.x,transform.position.y+0.4f,-1);
        
        evaluate.GetComponent<PlayMakerFSM>().Fsm.Event("start");
        TextMesh _score_text = evaluate.GetComponent<TextMesh>();
        _score_text.color = new Color32(255,59,64,255);
    }

    public void property_show(string _text,Prop.Prop_ID prop_ID)
    {

        // Reuses the evaluate pool for prop text tinted by prop colour; any other prop ID keeps
        // the text's current colour.
        GameObject _property = _object_pool.evaluate_pool_start();
        _property.SetActive(true);
        _property.transform.position = new Vector3(transform.position.x, transform.position.y + 0.4f, -1);
        _property.GetComponent<PlayMakerFSM>().Fsm.Event("start");

        TextMesh _score_text = _property.GetComponent<TextMesh>();
        switch (prop_ID)
        {
            case Prop.Prop_ID.blue:
                _score_text.color = new Color32(49, 35, 218, 255);
                break;
            case Prop.Prop_ID.green:
                _score_text.color = new Color32(58, 197, 39, 255);
                break;
            case Prop.Prop_ID.orange:
                _score_text.color = new Color32(229, 183, 62, 255);
                break;
            case Prop.Prop_ID.purple:
                _score_text.color = new Color32(148, 36, 122, 255);
                break;
            default:
                break;
        }
        _score_text.text = _text;
    }

    #endregion

    private void OnCollisionStay2D(Collision2D collision)
    {
        float _x = _rigidbody2d.transform.position.x;
        float _y=_rigidbody2d.transform.position.y;
        // In every collision frame, a 0.535 ray starting 0.556 above the centre looks overhead; a
        // solid cube found there while touching a layer 8 object is made a trigger so the player
        // can pass up through it.
        if (Physics2D.Raycast(new Vector2(_x, _y+0.556f), Vector2.up, 0.535f)&&collision.gameObject.layer==8)
        {
            if (Physics2D.Raycast(new Vector2(_x, _y+0.556f), Vector2.up, 0.535f))
            {
                if (!Physics2D.Raycast(new Vector2(_x, _y+0.556f), Vector2.up, 0.535f).collider.isTrigger)
                {
                    if (Physics2D.Raycast(new Vector2(_x, _y+0.556f), Vector2.up, 0.535f).collider.tag.Contains("cube"))
                    {
                        Physics2D.Raycast(new Vector2(_x, _y+0.556f), Vector2.up, 0.535f).collider.isTrigger = true;
                    }
                    else
                    {
                        // A solid non-cube overhead ends the check, skipping the below-feet
                        // handling for this frame.
                        return;
                    }
                }
            }
        }



        // Probing downward from below the feet, a moving (is_tween) cube there is made solid again
        // so it can carry the player.
        if (Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f)&&collision.gameObject.layer==8 )
        {
            if (Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f))
            {
                if (!Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f).collider.isTrigger)
                {
                    if (Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f).collider.tag.Contains("cube"))
                    {
                        if (Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f).collider.tag.Contains("cube"))
                        {
                            if (Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f).collider.transform.GetComponent<cube>().is_tween)
                            {
                                Physics2D.Raycast(new Vector2(_x, _y-0.556f), Vector2.down, 0.535f).collider.isTrigger = false;
                            }
                        }  
                    }
                }
            }
        }
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        float _x = _rigidbody2d.transform.position.x;
        float _y = _rigidbody2d.transform.position.y;
        // Landing on a solid cube-tagged collider while touching a layer 8 object resets god_num
        // to 1.
        if (Physics2D.Raycast(new Vector2(_x, _y - 0.556f), Vector2.down, 0.535f) && collision.gameObject.layer == 8)
        {
            if (Physics2D.Raycast(new Vector2(_x, _y - 0.556f), Vector2.down, 0.535f))
            {
                if (!Physics2D.Raycast(new Vector2(_x, _y - 0.556f), Vector2.down, 0.535f).collider.isTrigger)
                {
                    if (Physics2D.Raycast(new Vector2(_x, _y - 0.556f), Vector2.down, 0.535f).collider.tag.Contains("cube"))
                    {
                        god_num = 1;
                    }
                }
            }
        }

    }
    
}
