/*
 * Runs the cube-dropping game. It picks a mode, sets that mode's spawn weights and timing, and
 * spawns cube prefabs at twelve fixed columns along cube_position_y, handing each cube the data
 * controller, this controller and the object pool. model_start is the single switch point: it
 * calls model_over to cancel the repeating spawn and position-clearing invokes, applies the new
 * mode's settings and restarts them, except in row mode, which spawns whole rows from a coroutine.
 * Timed modes end through Mode_process, and Normal mode counts down mode_row_time in Update to
 * pick the next special mode. Scene_stop halts spawning and stops every tagged cube, gold, prop
 * and arms object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class game_controller : MonoBehaviour
{
    [SerializeField]
    AudioClip _audio_background_norml, _audio_background_mode;

    data_controller _data_controller;
    object_pool _object_pool;
    [SerializeField]
    Advert _advert;

    /// <summary>
    /// Update can pick values 1 to 5 (Destroy through crazy) at random; sure is the opening mode,
    /// and row is chosen separately.
    /// </summary>
    public enum Game_mode { Normal, Destroy, Make, tierce, Big_Bang, crazy, sure, row };

    [SerializeField] GameObject _prop_hit;
    [SerializeField] GameObject _prop_green;
    [SerializeField] GameObject _prop_orange;
    [SerializeField] GameObject _prop_purple;
    [SerializeField] GameObject _prop_blue;

    [SerializeField] GameObject _red_cube, _green_cube, _yellow_cube, _blue_cube,_gold_cube, _artillery_cube, _bomb_cube, _iron_cube;
    [SerializeField] GameObject _smoke;
    [SerializeField] GameObject _Ready_go;
    [SerializeField] ModeClue _mode_clue;

    public float cube_position_y;
    public float red_odds;
    public float green_odds;
    public float blue_odds;
    public float yellow_odds;
    public float gold_odds;
    public float artillery_odds;
    public float bomb_odds;
    public float iron_odds;
    public float Game_time = 0;

    public float time_interval; //方块更新速度
    public float creat_cube_time; //多久创建第一个方块
    public float positions_number; //方块停留位置数量
    /// <summary>
    /// Positions of recent Create_cube spawns. A new cube never reuses a listed position, and
    /// remove_positions drops the oldest each interval, so about positions_number recent columns
    /// stay blocked.
    /// </summary>
    public List<Vector3> cube_positions; //记录全局所有的方块位置


    /// <summary>
    /// These three values are passed unchanged to every spawned cube's cube_flush.
    /// </summary>
    private float cube_gravity_main = 0.1f;
    private float cube_gravity = 3;
    private float cube_lifetime_shangxian = 5;


    private player_move _player_move;


    public void set_data_controller(data_controller my_data)
    {
        this._data_controller = my_data;
    }

    public void set_player(GameObject player)
    {
        _player_move = player.GetComponent<player_move>();
    }

    private void Start()
    {
        cube_positions = new List<Vector3>();
        _object_pool = GetComponent<object_pool>();
        Game_time = 0;
        // The inspector value of mode_row_time is the starting gap between special modes. After
        // each pick the gap shrinks by 2 until it is no longer above two thirds of the start. With
        // 30 the floor is 20, so gaps run 30, 30, 28, 26 and so on down to 20.
        mode_row_time_copy = mode_row_time;
        mode_row_time_min = mode_row_time_copy * 2 / 3;
        // The game opens in sure mode with a full row of colour cubes at y = -2.5, then
        // instantiates the _Ready_go prefab.
        model_start(Game_mode.sure);
        Create_cube_row1(-2.5f);
        Instantiate(_Ready_go);
    }


    private IEnumerator Game_process() //游戏流程控制
    {
        // Sure mode lasts at least 40 seconds plus the first-spawn delay. After that, the loop
        // waits while the mode is anything other than Normal or sure, then switches to Normal.
        yield return new WaitForSeconds(40 + creat_cube_time);
        while (game_mode != game_controller.Game_mode.Normal&& game_mode != Game_mode.sure)
        {
            yield return null;
        }
        model_start(game_controller.Game_mode.Normal);
    }
    private IEnumerator mode_row_start() //优先级2
    {
        // Row mode: a random prop appears, after 4 seconds three rows fall 2 seconds apart, and
        // Normal resumes 10 seconds after the mode began.
        Create_prop();
        yield return new WaitForSeconds(4);
        for (int i = 0; i < 3; i++)
        {
            Create_cube_row(cube_position_y);
            yield return new WaitForSeconds(2);
        }
        model_start(Game_mode.Normal);
    }

    private void mode_over()
    {
        // Stopping by name restarts the timer for each new timed mode. The string form is needed
        // because StopCoroutine with a string stops only coroutines started with that string.
        StopCoroutine("Mode_process");
        StartCoroutine("Mode_process");
    }
    private IEnumerator Mode_process() ///优先级1
    {
        Managers._Audio.Switch_background_sound(_audio_background_mode);

        float mode_time = 0;
        float mode_maxTime;
        // crazy lasts 10 seconds and the other timed modes 20, each plus creat_cube_time; Destroy,
        // with a delay of 2, runs 22 seconds.
        if (game_mode == Game_mode.crazy)
        {
            mode_maxTime = 10;
        }
        else { mode_maxTime = 20; }
        while (mode_time < mode_maxTime + creat_cube_time)
        {
            mode_time = mode_time + Time.deltaTime;
            yield return null;
        }
        model_start(Game_mode.Normal);
        Managers._Audio.Switch_background_sound(_audio_background_norml);
    }

    /// <summary>
    /// If the game is still in sure mode 20 seconds in, the mode cue is shown then, since
    /// model_start does not show it for sure mode.
    /// </summary>
    private IEnumerator wait_20()
    {
        yield return new WaitForSeconds(20);
        if (game_mode == Game_mode.sure)
        {
            start_mode_display();
        }
    }

    private void start_mode_display()
    {
        _mode_clue.Display(game_mode);
        _mode_clue.GetComponent<PlayMakerFSM>().Fsm.Event("start");
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            Time.timeScale = 0;
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            Time.timeScale = 1;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log(time_interval);
        }
        // Only Normal mode counts down to the next special mode. When the timer runs out there is
        // an even chance of row mode; otherwise Random.Range(1, 6) picks one of enum values 1 to
        // 5.
        if (game_mode == Game_mode.Normal)
        {
            mode_row_time = mode_row_time - Time.deltaTime;
            if (mode_row_time <= 0)
            {
                if (Random.Range(0, 2) != 0)
                {
                    model_start(Game_mode.row);
                }
                else
                {
                    model_start((Game_mode)Random.Range(1, 6));
                }
                mode_row_time = mode_row_time_copy;
                if (mode_row_time_copy > mode_row_time_min) { mode_row_time_copy = mode_row_time_copy - 2; }
            }
        }
        // Game_time advances only while the time scale, set to 0 by T, is not zero.
        if(Time.timeScale!=0)
            Game_time += Time.deltaTime;
    }





    public game_controller.Game_mode game_mode;
    public float mode_row_time;
    float mode_row_time_copy;
    float time_interval_copy;
    float creat_cube_time_copy;
    float positions_number_copy;
    float mode_row_time_min;
    /// 游戏的六个模式总控制，每种模式随机刷新的方块种类不同
    private void model_over()
    {
        if (game_mode== Game_mode.crazy)
        {
            time_interval = time_interval_copy;
        }
        CancelInvoke("Create_cube");
        CancelInvoke("remove_positions");
        StopCoroutine("mode_row_start");
        cube_positions.Clear();
    }
    public void model_start(Game_mode mode)
    {
        Debug.Log(mode);
        // Must run before game_mode changes, since model_over checks the outgoing mode.
        model_over();
        game_mode = mode;
        switch (game_mode)
        {
            case Game_mode.Normal:
                model_normal();
                start_mode_display();
                break;
            case Game_mode.Make:
                model_make();
                mode_over();
                start_mode_display();
                break;
            case Game_mode.Destroy:
                model_destroy();
                mode_over();
                start_mode_display();
                break;
            case Game_mode.crazy:
                model_crazy();
                mode_over();
                start_mode_display();
                break;
            case Game_mode.Big_Bang:
                model_bigbang();
                mode_over();
                start_mode_display();
                break;
            case Game_mode.tierce:
                model_tierce();
                mode_over();
                start_mode_display();
                break;
            case Game_mode.sure:
                model_sure();
                StartCoroutine("Game_process");
                StartCoroutine(wait_20());
                break;
            case Game_mode.row:
                StartCoroutine("mode_row_start");
                start_mode_display();
                break;
            default:
                break;
        }
        //创建方块必须实现的方法：
        if (game_mode != Game_mode.row)
        {
            // The first cube spawns after creat_cube_time, then one every time_interval; clearing
            // blocked positions starts positions_number intervals later. In sure mode (delay 5,
            // interval 1, four positions) spawning starts at 5 s and clearing at 9 s.
            InvokeRepeating("Create_cube", creat_cube_time, time_interval);
            InvokeRepeating("remove_positions", creat_cube_time + positions_number * time_interval, time_interval);
        }
    }

    void model_normal()
    {
        creat_cube_time = 5;
        positions_number = 4;

        red_odds = 0.2f;
        blue_odds = 0.2f;
        green_odds = 0.2f;
        yellow_odds = 0.2f;
        gold_odds = 0.1f;
        artillery_odds = 0.033f;
        iron_odds = 0.034f;
        bomb_odds = 0.033f;
    }
    void model_destroy()
    {
        creat_cube_time = 2;
        positions_number = 4;

        red_odds = 0.15f;
        blue_odds = 0.15f;
        green_odds = 0.15f;
        yellow_odds = 0.15f;
        gold_odds = 0.1f;
        artillery_odds = 0.3f;
        iron_odds = 0f;
        bomb_odds = 0f;
    }
    void model_make()
    {
        creat_cube_time = 2;
        positions_number = 4;

        red_odds = 0.05f;
        blue_odds = 0.05f;
        green_odds = 0.05f;
        yellow_odds = 0.05f;
        gold_odds = 0.8f;
        artillery_odds = 0f;
        iron_odds = 0f;
        bomb_odds = 0f;
    }
    void model_crazy() //【设计为：大范围超级速度的方块】
    {
        // The current interval is saved here and restored by model_over when crazy ends. Eight
        // blocked positions at 0.3 seconds each keep most of the twelve columns taken.
        time_interval_copy = time_interval;
        time_interval = 0.3f;
        creat_cube_time = 2;
        positions_number = 8;

        red_odds = 0.15f;
        blue_odds = 0.15f;
        green_odds = 0.15f;
        yellow_odds = 0.15f;
        gold_odds = 0f;
        artillery_odds = 0.3f;
        iron_odds = 0f;
        bomb_odds = 0.1f;
    }
    void model_bigbang() //【设计为：连续多个）大爆炸】
    {
        // Only the weights change here, so the first-spawn delay, blocked-position count and
        // interval stay as the previous mode left them.
        red_odds = 0.2f;
        blue_odds = 0.2f;
        green_odds = 0.2f;
        yellow_odds = 0.1f;
        gold_odds = 0f;
        artillery_odds = 0f;
        iron_odds = 0f;
        bomb_odds = 0.3f;
    }
    void model_tierce() //【设计为：相同的方块每个区块都会下落，但每个区块不同颜色】
    {
        creat_cube_time = 2;
        positions_number = 4;

        // Random.Range with ints excludes 4, so exactly one of the four colours gets all the
        // weight.
        int color = Random.Range(0, 4);
        switch (color)
        {
            case (0):
                red_odds = 1f;
                blue_odds = 0f;
                green_odds = 0f;
                yellow_odds = 0f;
                break;
            case (1):
                red_odds = 0f;
                blue_odds = 1f;
                green_odds = 0f;
                yellow_odds = 0f;
                break;
            case (2):
                red_odds = 0f;
                blue_odds = 0f;
                green_odds = 1f;
                yellow_odds = 0f;
                break;
            case (3):
                red_odds = 0f;
                blue_odds = 0f;
                green_odds = 0f;
                yellow_odds = 1f;
                break;
        }
        gold_odds = 0f;
        artillery_odds = 0f;
        iron_odds = 0f;
        bomb_odds = 0f;
    }
    void model_sure()
    {
        // The interval is fixed at 1 second here. The weights sum to 1 and leave out artillery,
        // iron and bomb cubes.
        time_interval = 1f;
        creat_cube_time = 5;
        positions_number = 4;

        red_odds = 0.235f;
        blue_odds = 0.235f;
        green_odds = 0.235f;
        yellow_odds = 0.235f;
        gold_odds = 0.06f;
        artillery_odds = 0f;
        iron_odds = 0f;
        bomb_odds = 0f;
    }

    public void Scene_stop()
    {
        // Cancels the spawn invokes first. Each FindWithTag check only guards the array search.
        // StopAllCoroutines at the end also halts Game_process, Mode_process, mode_row_start and
        // wait_20, so no mode switch follows.
        model_over();
        if (GameObject.FindWithTag("gold"))
        {
            GameObject[] all_gold = GameObject.FindGameObjectsWithTag("gold");
            foreach (GameObject gold in all_gold)
            {
                gold.GetComponent<Gold>().Die();
            }
        }
        if (GameObject.FindWithTag("cube"))
        {
            GameObject[] all_cubes = GameObject.FindGameObjectsWithTag("cube");
            foreach (GameObject cube in all_cubes)
            {
                cube.GetComponent<global::cube>().Stop();
            }
        }
        if (GameObject.FindWithTag("prop"))
        {
            GameObject[] all_props = GameObject.FindGameObjectsWithTag("prop");
            foreach (GameObject prop in all_props)
            {
                prop.GetComponent<Prop>().stop();
            }
        }
        if (GameObject.FindWithTag("arms"))
        {
            GameObject[] all_arms = GameObject.FindGameObjectsWithTag("arms");
            foreach (GameObject arms in all_arms)
            {
                arms.GetComponent<player_arms>().Die();
            }
        }
        StopAllCoroutines();

    }

    public GameObject Random_cube(float red,float green,float blue,float yellow,float gold,float artillery,float bomb,float iron) //随机方块实现：
    {
        // Picks by cumulative thresholds in the order red, green, blue, yellow, gold, artillery,
        // bomb, iron. With the Normal weights, a roll of 0.85 passes 0.8 (red through yellow) and
        // falls under 0.9, giving gold. If the float sum is not exactly 1, or the chosen prefab is
        // unassigned, the yellow cube comes back.
        float all = red + green + blue + yellow + gold + artillery + bomb +iron;
        if (all == 1)
        {
            float random = Random.Range(0, all);								//只有一种颜色将始终只有这个颜色的方块落下
            if (random <= red)
            { if (_red_cube)
                { return _red_cube; }
            }
            else if (random <= green + red)
            { if (_green_cube)
                { return _green_cube; }
            }
            else if (random <= blue + green + red)
            { if (_blue_cube)
                { return _blue_cube; }
            }
            else if (random <= yellow + blue + green + red)
            { if (_yellow_cube)
                { return _yellow_cube; }
            }
            else if (random <= gold + yellow + blue + green + red)
            { if (_gold_cube)
                { return _gold_cube;}
            }
            else if (random <= artillery + gold + yellow + blue + green + red)
            { if (_artillery_cube)
                { return _artillery_cube;}
            }
            else if (random <= bomb + artillery + gold+ yellow + blue + green + red)
            {
                if (_bomb_cube)
                { return _bomb_cube;}
            }
            else if (random <= iron + bomb + artillery + gold + yellow + blue + green + red)
            {
                if (_iron_cube)
                { return _iron_cube; }
            }
        }
        else
            Debug.Log("各几率和不为1，和为:" + (red + green + blue + yellow +artillery + bomb + iron +gold));
        return this._yellow_cube;
    }

    public GameObject Random_cube_sure(float red,float green, float blue, float yellow) //确定随机方块
    {
        // Same threshold scheme over the four colours only, with no check on the sum. With the
        // sure weights the roll spans 0 to 0.94, and each colour covers 0.235 of it.
        float all = red + green + blue + yellow;
        float random = Random.Range(0, all);								//只有一种颜色将始终只有这个颜色的方块落下
        if (random <= red)
        { if (_red_cube)
            { return _red_cube; }
        }
        else if (random <= green + red)
        { if (_green_cube)
            { return _green_cube; }
        }
        else if (random <= blue + green + red)
        { if (_blue_cube)
            { return _blue_cube; }
        }
        else if (random <= yellow + blue + green + red)
        { if (_yellow_cube)
            { return _yellow_cube; }
        }
        return this._yellow_cube;
    }

    public Vector3 Random_position(float y) //实现位置随机
    {
        // Random.Range with ints excludes 12, so indexes run 0 to 11 and x runs from -5.885 to
        // 5.885 in steps of 1.07; index 6 gives 0.535.
        int random = Random.Range(0, 12);
        float x = -5.885f + random * 1.07f;
        return new Vector3(x, y, 0);
    }
    public void Create_cube() //选择创建方块的种类以及位置
    {
        Vector3 pos = Random_position(cube_position_y);
        // Rolls again until the position is not among the blocked ones.
        while (cube_positions.Contains(pos))
        {
            pos = Random_position(cube_position_y);
        }
        // A one-unit ray cast down from 0.5 above the spawn point checks what is already there. A
        // hit on layer 8 or 9 calls send_RemoveBlood on the player instead of spawning, and the
        // position is not blocked.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(pos.x, pos.y + 0.5f), Vector2.down, 1);
        if (hit)
        {
            if (hit.transform.gameObject.layer == 8 || hit.transform.gameObject.layer == 9)
            {
                _player_move.send_RemoveBlood();
            }
            else
            {
                GameObject new_cube = Instantiate(this.Random_cube(red_odds, green_odds, blue_odds, yellow_odds, gold_odds, artillery_odds, bomb_odds, iron_odds));
                // Only spawns made here are added to cube_positions; row spawns are not.
                cube_positions.Add(pos);
                new_cube.transform.position = pos;
                cube _cube = new_cube.GetComponent<cube>();
                _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
                _cube.set_data_controller(this._data_controller);
                _cube.set_game_controller(this);
                _cube.set_object_pool(_object_pool);
                _cube.transform.parent = this.gameObject.transform;
            }
        }
        else
        {
            GameObject new_cube = Instantiate(this.Random_cube(red_odds, green_odds, blue_odds, yellow_odds, gold_odds, artillery_odds, bomb_odds, iron_odds));
            cube_positions.Add(pos);
            new_cube.transform.position = pos;
            cube _cube = new_cube.GetComponent<cube>();
            _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
            _cube.set_data_controller(this._data_controller);
            _cube.set_game_controller(this);
            _cube.set_object_pool(_object_pool);
            _cube.transform.parent = this.gameObject.transform;
        }

    }
    public void Create_cube_row(float position_y) //限定区域，不容许生成跟player同x的方块
    {
        // The 0.535 margin is half the column spacing, so the column under the player's x is left
        // empty.
        float player_x = _player_move.transform.position.x;
        for (int i = 0; i < 12; i++)
        {
            float x = -5.885f + i * 1.07f;
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, position_y + 0.5f), Vector2.down, 1);
            if (hit)
            {
                if (hit.transform.gameObject.layer == 8 || hit.transform.gameObject.layer == 9)
                {
                    _player_move.send_RemoveBlood();
                }
                else if (Mathf.Abs(x - player_x) > 0.535f)
                {
                    GameObject new_cube = Instantiate(this.Random_cube_sure(red_odds, green_odds, blue_odds, yellow_odds));
                    new_cube.transform.position = new Vector3(x, position_y, 0);
                    cube _cube = new_cube.GetComponent<cube>();
                    _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
                    _cube.set_data_controller(this._data_controller);
                    _cube.set_game_controller(this);
                    _cube.set_object_pool(_object_pool);
                    _cube.transform.parent = this.gameObject.transform;
                }
            }
            else if (Mathf.Abs(x - player_x) > 0.535f)
            {
                GameObject new_cube = Instantiate(this.Random_cube_sure(red_odds, green_odds, blue_odds, yellow_odds));
                new_cube.transform.position = new Vector3(x, position_y, 0);
                cube _cube = new_cube.GetComponent<cube>();
                _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
                _cube.set_data_controller(this._data_controller);
                _cube.set_game_controller(this);
                _cube.set_object_pool(_object_pool);
                _cube.transform.parent = this.gameObject.transform;
            }
        }
    }
    /// <summary>
    /// Unlike the other spawn methods, this one also marks each cube with is_normal = false.
    /// </summary>
    public void Create_cube_row1(float position_y) //不限定区域
    {
        for (int i = 0; i < 12; i++)
        {
            float x = -5.885f + i * 1.07f;
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, position_y + 0.5f), Vector2.down, 1);
            if (hit)
            {
                if (hit.transform.gameObject.layer == 8 || hit.transform.gameObject.layer == 9)
                {
                    _player_move.send_RemoveBlood();
                }
                else 
                {
                    GameObject new_cube = Instantiate(this.Random_cube_sure(red_odds, green_odds, blue_odds, yellow_odds));
                    new_cube.transform.position = new Vector3(x, position_y, 0);
                    cube _cube = new_cube.GetComponent<cube>();
                    _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
                    _cube.set_data_controller(this._data_controller);
                    _cube.set_game_controller(this);
                    _cube.set_object_pool(_object_pool);
                    _cube.transform.parent = this.gameObject.transform;
                    _cube.is_normal = false;
                }
            }
            else 
            {
                GameObject new_cube = Instantiate(this.Random_cube_sure(red_odds, green_odds, blue_odds, yellow_odds));
                new_cube.transform.position = new Vector3(x, position_y, 0);
                cube _cube = new_cube.GetComponent<cube>();
                _cube.cube_flush(cube_gravity_main, cube_gravity, cube_lifetime_shangxian, cube_lifetime_shangxian);
                _cube.set_data_controller(this._data_controller);
                _cube.set_game_controller(this);
                _cube.set_object_pool(_object_pool);
                _cube.transform.parent = this.gameObject.transform;
                _cube.is_normal = false;
            }
        }
    }

    /// <summary>
    /// Runs on the repeating invoke. Removing index 0 drops the oldest blocked position, and the
    /// count check makes a call on an empty list do nothing.
    /// </summary>
    public void remove_positions() //对停留位置进行删减，方块刷新需要停留的位置个数固定
    {

        if (cube_positions.Count > 0)
            cube_positions.RemoveAt(0);
    }

    public void Create_prop()
    {
        // Random.Range(0, 5) gives 0 to 4, one case per prop prefab. An unassigned prefab means no
        // prop that time.
        switch (Random.Range(0,5))
        {
            case (0):
                if (_prop_blue)
                {
                    Instantiate(_prop_blue);
                }
                break;
            case (1):
                if (_prop_green)
                {
                    Instantiate(_prop_green);
                }
                break;
            case (2):
                if (_prop_purple)
                {
                    Instantiate(_prop_purple);
                }
                break;
            case (3):
                if (_prop_orange)
                {
                    Instantiate(_prop_orange);
                }
                break;
            case (4):
                if (_prop_hit)
                {
                    Instantiate(_prop_hit);
                }
                break;
            default:
                break;
        }
    }
}
