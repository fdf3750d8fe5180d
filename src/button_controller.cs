/*
 * Handles the button presses of a Unity scene's menus and in-game UI, moving between screens,
 * toggling sound, buying and selecting roles, and starting, pausing, ending and restarting a
 * round. Screen changes go through UI_controller.Color_a and are skipped while its
 * is_play_animator is nonzero, and popups and button states are driven by sending named events to
 * FSM components. Money, prices and role ownership are read from and written to data_controller. A
 * role purchase runs from Select_role_N through wnat_buy_player_N and buy_promptBox to
 * buy_player_N, which is called when the prompt's yes button is clicked. Select_role_start builds
 * the round from prefabs and keeps its game_controller, which game_over, return_no and
 * Button_restart later stop or destroy, while select_role_finish and button_restart_bool stop a
 * round from being started or restarted twice at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


public class button_controller : MonoBehaviour
{
    //audio is_clip
    [SerializeField]
    private AudioClip _audio_game_background;
    [SerializeField]
    private AudioClip _audio_button_down;
    [SerializeField]
    private AudioClip _audio_game_background1;
    [SerializeField]
    private AudioClip _audio_button;
    [SerializeField]
    private AudioClip _audio_button_error;

    //data control_prefab
    [SerializeField]
    private UI_controller _UI_controller;
    [SerializeField]
    private data_controller _data_controller;
    /// <summary>
    /// Role prefabs, indexed by player_selective minus one in Select_role_start, so role 1 uses
    /// element 0.
    /// </summary>
    [SerializeField]
    private List<GameObject> _players;

    [SerializeField]
    private GameObject _canvas;

    [SerializeField]
    private GameObject _start;
    [SerializeField]
    private GameObject _video;
    [SerializeField]
    private GameObject _shop;
    [SerializeField]
    private GameObject _selectrole;
    [SerializeField]
    private GameObject _game;
    [SerializeField]
    private GameObject _gameover;
    [SerializeField]
    private GameObject _money;
    [SerializeField]
    private GameObject _state;
    /// <summary>
    /// Prefab cloned for each round by Select_role_start; unlike _game, which is the in-game UI
    /// screen faded in and hidden, this is never shown directly.
    /// </summary>
    [SerializeField]
    private GameObject _Game;

    [SerializeField]
    private Image _button_audioSwitch;
    [SerializeField]
    private Sprite _button_audioSwitch_sprite_start;
    [SerializeField]
    private Sprite _button_audioSwitch_sprite_close;


    /// <summary>
    /// Set by Select_role_start from the cloned round; game_over, return_no and Button_restart act
    /// on the running round through it.
    /// </summary>
    private game_controller _game_controller;


    /// <summary>
    /// True from the moment Select_role_start builds a round until start_start or Button_restart
    /// clears it, so a repeated click cannot build a second round.
    /// </summary>
    private bool select_role_finish;
    /// <summary>
    /// Set while a restart is pending so repeated restart clicks start only one Button_restart
    /// coroutine; it is cleared after that coroutine's half-second wait.
    /// </summary>
    private bool button_restart_bool;

    //Select role
    [SerializeField]
    private Transform _Gaoliang_transform;
    [SerializeField]
    private Transform _Select_role_1_transform;
    [SerializeField]
    private Transform _Select_role_2_transform;
    [SerializeField]
    private Transform _Select_role_3_transform;
    [SerializeField]
    private Transform _Select_role_4_transform;

    [SerializeField]
    private Text _player1_price_display;
    [SerializeField]
    private Text _player2_price_display;
    [SerializeField]
    private Text _player3_price_display;
    [SerializeField]
    private Text _player4_price_display;
    /// <summary>
    /// Message prefab placed inside a _not_have_pop_up clone; Select_role_N leaves its text as in
    /// the prefab, while buy_player_N and GetMoney overwrite it.
    /// </summary>
    [SerializeField]
    private GameObject _not_have;//not enough money

    //PlayerBuy
    public List<GameObject> _select_role_goumai;
    /// <summary>
    /// Paired by index with _select_role_goumai. Select_role_flush keeps exactly one of each pair
    /// active, so both lists need at least data_controller.player_number entries.
    /// </summary>
    public List<GameObject> _select_role_goumaiwanbi;
    [SerializeField]
    private PlayMakerFSM _buy_1;
    [SerializeField]
    private PlayMakerFSM _buy_2;
    [SerializeField]
    private PlayMakerFSM _buy_3;

    //Close game
    public float volume_copy;
    [SerializeField]
    private GameObject _window_Quit;

    public AndroidAdmobAPI androidAPI;


    [SerializeField]
    private GameObject _not_have_pop_up;

    /// <summary>
    /// Set when a failed purchase sends the player from role selection to the shop, so that
    /// shop_close goes back there instead of to the start screen; shop_close clears it again.
    /// </summary>
    private bool is_selectToShop;

    [SerializeField]
    private Text _buy_player_prompt;
    [SerializeField]
    private GameObject _prompt_box;

    /// <summary>
    /// Yes button of the purchase prompt; buy_promptBox swaps its runtime listener to the
    /// buy_player_N method of the role on offer.
    /// </summary>
    [SerializeField]
    private Button _pop_yes;
    /// <summary>
    /// Number of the chosen role, 1 to 4, changed only when an already owned role is clicked.
    /// </summary>
    public int player_selective = 1;//the player selective, default 1

    //player btn
    [SerializeField]
    private PlayMakerFSM _1;
    [SerializeField]
    private PlayMakerFSM _2;
    [SerializeField]
    private PlayMakerFSM _3;
    [SerializeField]
    private PlayMakerFSM _4;

    [SerializeField]
    private GameObject _window_return;
    [SerializeField]
    private Sprite _button_game_sprite_start;
    [SerializeField]
    private Sprite _button_game_sprite_close;
    [SerializeField]
    private Image _button_game_audioSwitch;
    public Advert _advert;
    /// <summary>
    /// Cached in Start; open_gameover and close_gameover read it, so Start must have run before
    /// either is called.
    /// </summary>
    private PlayMakerFSM _gameover_fsm;
  
    void Start()
    {
        // On start-up the banner ad is requested and the start screen's FSM is sent its play
        // event.
        _advert.ShowBannerAD();


        _gameover_fsm = _gameover.GetComponent<PlayMakerFSM>();
        _start.GetComponent<PlayMakerFSM>().Fsm.Event("play");

        // Both round flags start cleared so the first round and the first restart are allowed.
        button_restart_bool = false;
        select_role_finish = false;





    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }
    public void start_start()
    {
        // The click sound plays even when the screen change below is skipped because an animation
        // is still running.
        Managers._Audio.Play_sound(_audio_button_down);

        if (_UI_controller.is_play_animator == 0)
        {
            // Fades out the start screen and brings in role selection and the money display, then
            // refreshes prices and ownership markers through Select_role_flush.
            _UI_controller.Color_a(_start, 0, 1);
            _UI_controller.Color_a(_selectrole, 1, 1);
            _UI_controller.Color_a(_money, 1, 1);

            Select_role_flush();


            // Clears both round flags so that Select_role_start can build a new round and a
            // restart can run again.
            button_restart_bool = false;
            select_role_finish = false;
            _game.GetComponentInChildren<Life_time>().init();
        }
    }

    public void start_shop()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        if (_UI_controller.is_play_animator == 0)
        {
            // The money display is faded in only when it is currently inactive; is_selectToShop
            // stays false here, so closing the shop leads back to the start screen.
            if (!_money.activeSelf)
            {
                _UI_controller.Color_a(_money, 1, 0.8f);
            }
            _UI_controller.Color_a(_start, 0, 0.8f);
            _UI_controller.Color_a(_shop, 1, 0.8f);
        }
    }


    public void start_video()
    {



        // Menu sound toggle: muting saves the current volume in volume_copy and unmuting restores
        // that saved value, e.g. 0.7 becomes 0 and the next click brings back 0.7.
        // button_game_voice shares volume_copy but swaps a different button's sprite, so the two
        // sprites can show different states.
        if (Managers._Audio.Sound_volume == 0)
        {
            Managers._Audio.Sound_volume = volume_copy;
            _button_audioSwitch.sprite = _button_audioSwitch_sprite_start;
        }
        else
        {
            volume_copy = Managers._Audio.Sound_volume;

            Managers._Audio.Sound_volume = 0;
            _button_audioSwitch.sprite = _button_audioSwitch_sprite_close;
        }
        Managers._Audio.Play_sound(_audio_button_down);
    }

    public void start_Quit()
    {
        Managers._Audio.Play_sound(_audio_button_down);
        // Only opens the quit window; Quit_yes ends the application and Quit_no sends the window
        // its close event.
        _window_Quit.GetComponent<PlayMakerFSM>().Fsm.Event("open");
    }

    public void start_state()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        _state.GetComponent<PlayMakerFSM>().Fsm.Event("open");
    }


    public void Quit_yes()
    {
        Application.Quit();
    }
    public void Quit_no()
    {
        Managers._Audio.Play_sound(_audio_button_down);
        _window_Quit.GetComponent<PlayMakerFSM>().Fsm.Event("close");
    }

    public void state_close()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        _state.GetComponent<PlayMakerFSM>().Fsm.Event("close");
        // Resets the scrollbar found by name to value 1 so the panel starts at the same scroll
        // position next time; GameObject.Find only returns active objects, so the scrollbar must
        // be active at this point.
        GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>().value = 1;
    }

    public void video_close()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        _video.GetComponent<PlayMakerFSM>().Fsm.Event("close");

    }

    public void shop_close()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        if (_UI_controller.is_play_animator == 0)
        {
            // Returns to whichever screen led here: role selection after a failed purchase,
            // otherwise the start screen with the money display hidden.
            if (is_selectToShop)
            {
                _UI_controller.Color_a(_shop, 0, 0.5f);

                if (!_money.activeSelf)
                {
                    _UI_controller.Color_a(_money, 1, 0.5f);
                }

                _UI_controller.Color_a(_selectrole, 1, 0.5f);

                is_selectToShop = false;
            }
            else
            {
                _UI_controller.Color_a(_money, 0, 0.5f);
                _UI_controller.Color_a(_shop, 0, 0.5f);
                _UI_controller.Color_a(_start, 1, 0.5f);
            }
        }
    }

    public void buy_1()
    {
        // Passes a fixed product id to the Android payment API; no gold is added here, since
        // GetMoney is where gold is credited.
        androidAPI.PayMoney("101");
    }

    public void buy_2()
    {
        androidAPI.PayMoney("102");
    }

    public void buy_3()
    {
        androidAPI.PayMoney("103");
    }

    public void GetMoney(int gold)
    {
        string s = string.Empty;
        // A zero amount does nothing. For example, gold of 1000 shows a popup reading get 1000
        // gold, then adds 1000 through add_money and records it with SaveMoney; amounts other than
        // 500, 1000 and 3000 are still credited.
        if (gold != 0)
        {
            switch (gold)
            {
                case 500:
                    s = "get 500 gold";
                    break;
                case 1000:
                    s = "get 1000 gold";
                    break;
                case 3000:
                    s = "get 3000 gold";
                    break;
                default:
                    break;
            }

            // The popup frame is parented to the canvas and placed 80 units above its anchor, and
            // the message sits at the frame's own origin.
            GameObject obj1 = Instantiate(_not_have_pop_up);
            GameObject obj = Instantiate(_not_have);

            obj1.transform.parent = _canvas.transform;
            obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);

            obj.transform.parent = obj1.transform;
            obj.transform.GetComponent<Text>().text = s;
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);

            // add_money is called with true here, while buy_player_N passes false when subtracting
            // a price.
            _data_controller.add_money(gold, true);
            _data_controller.SaveMoney(gold);
        }

    }



    public void buy_1_down()
    {
        // The down and up handlers for the three buy buttons send matching events to each button's
        // FSM so it can react to press and release.
        Managers._Audio.Play_sound(_audio_button);
        _buy_1.Fsm.Event("down");
    }

    public void buy_1_top()
    {
        Managers._Audio.Play_sound(_audio_button);
        _buy_1.Fsm.Event("up");
    }

    public void buy_2_down()
    {
        Managers._Audio.Play_sound(_audio_button);
        _buy_2.Fsm.Event("down");
    }

    public void buy_2_top()
    {
        Managers._Audio.Play_sound(_audio_button);
        _buy_2.Fsm.Event("up");
    }

    public void buy_3_down()
    {
        Managers._Audio.Play_sound(_audio_button);
        _buy_3.Fsm.Event("down");
    }

    public void buy_3_top()
    {
        Managers._Audio.Play_sound(_audio_button);
        _buy_3.Fsm.Event("up");
    }

    public void Select_role_1()
    {

        // A players[0] value of 0 means role 1 is not owned. The error sound plays for any locked
        // role, even when the price can be paid and the purchase prompt opens.
        if (_data_controller.players[0] == 0)
        {
            Managers._Audio.Play_sound(_audio_button_error);
            int money = _data_controller.money;

            // Too little gold shows the popup with the message prefab's own text; enough gold
            // opens the confirmation prompt instead.
            if (money < _data_controller.player1_price)
            {
                GameObject obj1 = Instantiate(_not_have_pop_up);
                GameObject obj = Instantiate(_not_have);

                obj1.transform.parent = _canvas.transform;
                obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);

                obj.transform.parent = obj1.transform;
                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);

            }//Purchase platforms
            else if (money >= _data_controller.player1_price)
            {
                wnat_buy_player_1(1);

            }
        }
        else //If you already have the current role
        {
            // The click sound plays only when the selection actually changes.
            if (player_selective != 1) Managers._Audio.Play_sound(_audio_button_down);

            // The mask is found by name, so an active object named Mask1 must exist, and the
            // highlight is reparented under it.
            GameObject player_mask = GameObject.Find("Mask1");

            _Gaoliang_transform.parent = player_mask.transform;
            _Gaoliang_transform.position = new Vector3(_Select_role_1_transform.position.x, _Gaoliang_transform.position.y, _Gaoliang_transform.position.z);


            // Stored as 1, which Select_role_start turns into index 0 of _players.
            player_selective = 1;
        }
    }

    public void Select_role_2()
    {
        // Works like Select_role_1 for role 2, reading players[1], player2_price and Mask2.
        if (_data_controller.players[1] == 0)
        {
            Managers._Audio.Play_sound(_audio_button_error);

            int money = _data_controller.money;

            if (money < _data_controller.player2_price)
            {
                GameObject obj1 = Instantiate(_not_have_pop_up);
                GameObject obj = Instantiate(_not_have);

                obj1.transform.parent = _canvas.transform;
                obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);

                obj.transform.parent = obj1.transform;
                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }//Purchase platforms
            else if (money >= _data_controller.player2_price)
            {
                wnat_buy_player_2(2);

            }
        }
        else//已经拥有 当前 角色
        {
            if (player_selective != 2) Managers._Audio.Play_sound(_audio_button_down);

            GameObject player_mask = GameObject.Find("Mask2");

            _Gaoliang_transform.parent = player_mask.transform;
            _Gaoliang_transform.position = new Vector3(_Select_role_2_transform.position.x, _Gaoliang_transform.position.y, _Gaoliang_transform.position.z);


            player_selective = 2;
        }
    }

    public void Select_role_3()
    {
        // Works like Select_role_1 for role 3, reading players[2], player3_price and Mask3.
        if (_data_controller.players[2] == 0)
        {
            Managers._Audio.Play_sound(_audio_button_error);

            int money = _data_controller.money;

            if (money < _data_controller.player3_price)
            {
                GameObject obj1 = Instantiate(_not_have_pop_up);
                GameObject obj = Instantiate(_not_have);

                obj1.transform.parent = _canvas.transform;
                obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);

                obj.transform.parent = obj1.transform;

                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }//Purchase platforms
            else if (money >= _data_controller.player3_price)
            {
                wnat_buy_player_3(3);

            }
        }
        else//已经拥有 当前 角色
        {
            if (player_selective != 3) Managers._Audio.Play_sound(_audio_button_down);

            GameObject player_mask = GameObject.Find("Mask3");

            _Gaoliang_transform.parent = player_mask.transform;
            _Gaoliang_transform.position = new Vector3(_Select_role_3_transform.position.x, _Gaoliang_transform.position.y, _Gaoliang_transform.position.z);


            player_selective = 3;
        }
    }

    public void Select_role_4()
    {
        // Works like Select_role_1 for role 4, reading players[3], player4_price and Mask4.
        if (_data_controller.players[3] == 0)
        {
            Managers._Audio.Play_sound(_audio_button_error);

            int money = _data_controller.money;

            if (money < _data_controller.player4_price)
            {
                GameObject obj1 = Instantiate(_not_have_pop_up);
                GameObject obj = Instantiate(_not_have);

                obj1.transform.parent = _canvas.transform;
                obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);

                obj.transform.parent = obj1.transform;
                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }//Purchase platforms
            else if (money >= _data_controller.player4_price)
            {
                wnat_buy_player_4(4);

            }
        }
        else//已经拥有 当前 角色
        {
            if (player_selective != 4) Managers._Audio.Play_sound(_audio_button_down);

            GameObject player_mask = GameObject.Find("Mask4");

            _Gaoliang_transform.parent = player_mask.transform;
            _Gaoliang_transform.position = new Vector3(_Select_role_4_transform.position.x, _Gaoliang_transform.position.y, _Gaoliang_transform.position.z);


            player_selective = 4;
        }
    }

    /// <summary>
    /// Shows the prompt with role 1's current price, so a price of 800 reads Did you spend 800 Gold
    /// COINS..., then wires the yes button; playerID is only forwarded to buy_promptBox.
    /// </summary>
    public void wnat_buy_player_1(int playerID)
    {
        _prompt_box.SetActive(true);
        _buy_player_prompt.text = "Did you spend " + _data_controller.player1_price.ToString() + " Gold COINS are purchased for this role？";

        buy_promptBox(playerID);
    }
    /// <summary>
    /// Same flow for role 2; the price is read when the prompt opens, and buy_player_2 checks it
    /// again on confirm.
    /// </summary>
    public void wnat_buy_player_2(int playerID)
    {
        _prompt_box.SetActive(true);
        _buy_player_prompt.text = "Did you spend " + _data_controller.player2_price.ToString() + " Gold COINS are purchased for this role？";

        buy_promptBox(playerID);
    }
    public void wnat_buy_player_3(int playerID)
    {
        _prompt_box.SetActive(true);
        _buy_player_prompt.text = "Did you spend " + _data_controller.player3_price.ToString() + " Gold COINS are purchased for this role？";

        buy_promptBox(playerID);
    }
    public void wnat_buy_player_4(int playerID)
    {
        _prompt_box.SetActive(true);
        _buy_player_prompt.text = "Did you spend " + _data_controller.player4_price.ToString() + " Gold COINS are purchased for this role？";

        buy_promptBox(playerID);
    }

    public void close_popbox()
    {
        // Listeners are cleared on cancel so a later yes click cannot buy the role this prompt
        // offered.
        _pop_yes.onClick.RemoveAllListeners();
        _prompt_box.SetActive(false);
    }


    public void buy_promptBox(int playerID)
    {
        // Removing all listeners before each AddListener keeps at most one runtime purchase
        // handler on the yes button; without it, reopening the prompt would stack handlers and one
        // click would run several purchases. Listeners set in the inspector are not removed, and
        // an ID outside 1 to 4 leaves the button unchanged.
        switch (playerID)
        {
            case 1:
                _pop_yes.onClick.RemoveAllListeners();
                _pop_yes.onClick.AddListener(buy_player_1);
                break;
            case 2:
                _pop_yes.onClick.RemoveAllListeners();
                _pop_yes.onClick.AddListener(buy_player_2);
                break;
            case 3:
                _pop_yes.onClick.RemoveAllListeners();
                _pop_yes.onClick.AddListener(buy_player_3);
                break;
            case 4:
                _pop_yes.onClick.RemoveAllListeners();
                _pop_yes.onClick.AddListener(buy_player_4);
                break;
            default:
                break;
        }
    }

    public void buy_player_1()
    {
        // Money is checked again on confirm, since it may have changed while the prompt was open.
        if (_data_controller.money >= _data_controller.player1_price)
        {
            Managers._Audio.Play_sound(_audio_button);

            //Reduce money
            _data_controller.add_money(-_data_controller.player1_price, false);
            //Open the current role
            PlayerPrefs.SetInt("player0", 1);
            // Ownership is stored under a 0-based key, so role 1 writes player0; Select_role_flush
            // then calls data_controller.players_flush and swaps the role's markers.
            Select_role_flush();
        }
        else
        {
            Managers._Audio.Play_sound(_audio_button_error);

            // Failed purchase: the popup is shown with an explicit message text.
            GameObject obj1 = Instantiate(_not_have_pop_up);
            GameObject obj = Instantiate(_not_have);

            obj1.transform.parent = _canvas.transform;
            obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);





            obj.transform.parent = obj1.transform;


            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            obj.GetComponent<Text>().text = "Lack of gold COINS";

            // Unless an animation is running, the player is sent from role selection to the shop,
            // and is_selectToShop makes shop_close come back here.
            if (_UI_controller.is_play_animator == 0)
            {
                is_selectToShop = true;
                if (!_money.activeSelf)
                {
                    _UI_controller.Color_a(_money, 1, 0.8f);
                }
                _UI_controller.Color_a(_selectrole, 0, 0.8f);
                _UI_controller.Color_a(_shop, 1, 0.8f);
            }
        }

        // The prompt closes on both paths; the yes listener stays until buy_promptBox or
        // close_popbox replaces or clears it.
        _prompt_box.SetActive(false);
    }

    /// <summary>
    /// Same as buy_player_1 for role 2, writing the player1 key.
    /// </summary>
    public void buy_player_2()
    {
        if (_data_controller.money >= _data_controller.player2_price)
        {
            Managers._Audio.Play_sound(_audio_button);
            //Reduce money
            _data_controller.add_money(-_data_controller.player2_price, false);
            //Open the current role
            PlayerPrefs.SetInt("player1", 1);
            Select_role_flush();
        }
        else
        {
            Managers._Audio.Play_sound(_audio_button_error);


            GameObject obj1 = Instantiate(_not_have_pop_up);
            GameObject obj = Instantiate(_not_have);

            obj1.transform.parent = _canvas.transform;
            obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);





            obj.transform.parent = obj1.transform;


            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            obj.GetComponent<Text>().text = "Lack of gold COINS";




            if (_UI_controller.is_play_animator == 0)
            {
                is_selectToShop = true;
                if (!_money.activeSelf)
                {
                    _UI_controller.Color_a(_money, 1, 0.8f);
                }
                _UI_controller.Color_a(_selectrole, 0, 0.8f);
                _UI_controller.Color_a(_shop, 1, 0.8f);
            }
        }

        _prompt_box.SetActive(false);
    }

    /// <summary>
    /// Same as buy_player_1 for role 3, writing the player2 key.
    /// </summary>
    public void buy_player_3()
    {
        if (_data_controller.money >= _data_controller.player3_price)
        {
            Managers._Audio.Play_sound(_audio_button);
            //Reduce money
            _data_controller.add_money(-_data_controller.player3_price, false);
            //Open the current role
            PlayerPrefs.SetInt("player2", 1);
            Select_role_flush();
        }
        else
        {
            Managers._Audio.Play_sound(_audio_button_error);

            GameObject obj1 = Instantiate(_not_have_pop_up);
            GameObject obj = Instantiate(_not_have);

            obj1.transform.parent = _canvas.transform;
            obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);





            obj.transform.parent = obj1.transform;


            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            obj.GetComponent<Text>().text = "Lack of gold COINS";



            if (_UI_controller.is_play_animator == 0)
            {
                is_selectToShop = true;
                if (!_money.activeSelf)
                {
                    _UI_controller.Color_a(_money, 1, 0.8f);
                }
                _UI_controller.Color_a(_selectrole, 0, 0.8f);
                _UI_controller.Color_a(_shop, 1, 0.8f);
            }
        }

        _prompt_box.SetActive(false);
    }

    /// <summary>
    /// Same as buy_player_1 for role 4, writing the player3 key.
    /// </summary>
    public void buy_player_4()
    {
        if (_data_controller.money >= _data_controller.player4_price)
        {
            Managers._Audio.Play_sound(_audio_button);
            //Reduce money
            _data_controller.add_money(-_data_controller.player4_price, false);
            //Open the current role
            PlayerPrefs.SetInt("player3", 1);
            Select_role_flush();
        }
        else
        {
            Managers._Audio.Play_sound(_audio_button_error);


            GameObject obj1 = Instantiate(_not_have_pop_up);
            GameObject obj = Instantiate(_not_have);



            obj1.transform.parent = _canvas.transform;
            obj1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 80, 0);





            obj.transform.parent = obj1.transform;
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            obj.GetComponent<Text>().text = "Lack of gold COINS";


            if (_UI_controller.is_play_animator == 0)
            {
                is_selectToShop = true;
                if (!_money.activeSelf)
                {
                    _UI_controller.Color_a(_money, 1, 0.8f);
                }
                _UI_controller.Color_a(_selectrole, 0, 0.8f);
                _UI_controller.Color_a(_shop, 1, 0.8f);
            }
        }

        _prompt_box.SetActive(false);
    }

    public void Select_role_start()
    {
        // select_role_finish blocks a second round from being built while one exists.
        if (!select_role_finish)
        {
            if (_UI_controller.is_play_animator == 0)
            {
                Managers._Audio.Play_sound(_audio_button_down);
                Managers._Audio.Switch_background_sound(_audio_game_background);

                _UI_controller.Color_a(_game, 1, 1f);
                _UI_controller.Color_a(_selectrole, 0, 1);
                _UI_controller.Color_a(_money, 0, 1);

                // A fresh copy of the round prefab is placed at the origin and renamed Game.
                GameObject game_obj = Instantiate(_Game);
                game_obj.transform.position = Vector3.zero;
                game_obj.name = "Game";


                // player_selective 1 to 4 picks _players element 0 to 3; the clone is renamed
                // player because return_no finds it by that name.
                GameObject player_obj = Instantiate(_players[player_selective - 1]);
                player_obj.name = "player";



                // Spawned 3 units up and made a child of the round, so destroying the round in
                // Button_restart also removes the player.
                player_obj.transform.position = new Vector3(0, 3, 0);
                player_obj.transform.parent = game_obj.transform;


                // The player, game_controller and object pool are wired to one another here before
                // the round runs, and player_flush receives fixed starting values.
                player_move _player_move = player_obj.GetComponent<player_move>();
                _player_move.set_data_controller(_data_controller);

                // Set only when the round is actually built; a click blocked by a running
                // animation leaves the flag clear and can be repeated.
                select_role_finish = true;


                _game_controller = game_obj.GetComponent<game_controller>();
                _game_controller.set_player(player_obj);
                _game_controller.set_data_controller(_data_controller);


                _player_move.player_flush(3, 700, 4, 0.2f, 20, 1);

                // The object pool used is the one on the round's game_controller object.
                _player_move.set_object_pool(_game_controller.GetComponent<object_pool>());


                _game.GetComponentInChildren<Life_time>().init();

                // Switches to the same clip already set above.
                Managers._Audio.Switch_background_sound(_audio_game_background);

                // Passes a score of zero to add_score, with both flags false.
                _data_controller.add_score(0, false, false);
            }
        }
    }


    /// <summary>
    /// Goes back from role selection to the start screen, hiding the money display.
    /// </summary>
    public void Select_close()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        if (_UI_controller.is_play_animator == 0)
        {
            _UI_controller.Color_a(_start, 1, 0.5f);
            _UI_controller.Color_a(_selectrole, 0, 0.5f);
            _UI_controller.Color_a(_money, 0, 0.5f);
        }
    }

    /// <summary>
    /// Refreshes the four price labels and marks each role as locked or owned, after
    /// data_controller.players_flush has run so the loop reads current ownership.
    /// </summary>
    public void Select_role_flush()
    {

        _data_controller.players_flush();
        _player1_price_display.text = _data_controller.player1_price.ToString();
        _player2_price_display.text = _data_controller.player2_price.ToString();
        _player3_price_display.text = _data_controller.player3_price.ToString();
        _player4_price_display.text = _data_controller.player4_price.ToString();
        // For each role, a players[i] value of 0 shows its _select_role_goumai object and hides
        // _select_role_goumaiwanbi, and any other value does the reverse.
        for (int i = 0; i < data_controller.player_number; i++)//刷新角色选取器的购买状态
        {
            if (_data_controller.players[i] == 0)
            {
                _select_role_goumai[i].SetActive(true);
                _select_role_goumaiwanbi[i].SetActive(false);
            }
            else
            {
                _select_role_goumai[i].SetActive(false);
                _select_role_goumaiwanbi[i].SetActive(true);
            }
        }


    }



    /// <summary>
    /// The eight role button handlers send down and up events to the matching button FSM, each with
    /// the same click sound.
    /// </summary>
    public void button_player_down_1()
    {
        Managers._Audio.Play_sound(_audio_button);
        _1.Fsm.Event("down");
    }

    public void button_player_up_1()
    {
        Managers._Audio.Play_sound(_audio_button);
        _1.Fsm.Event("up");
    }
    public void button_player_down_2()
    {
        Managers._Audio.Play_sound(_audio_button);
        _2.Fsm.Event("down");
    }

    public void button_player_up_2()
    {
        Managers._Audio.Play_sound(_audio_button);
        _2.Fsm.Event("up");
    }
    public void button_player_down_3()
    {
        Managers._Audio.Play_sound(_audio_button);
        _3.Fsm.Event("down");
    }

    public void button_player_up_3()
    {
        Managers._Audio.Play_sound(_audio_button);
        _3.Fsm.Event("up");
    }

    public void button_player_down_4()
    {
        Managers._Audio.Play_sound(_audio_button);
        _4.Fsm.Event("down");
    }

    public void button_player_up_4()
    {
        Managers._Audio.Play_sound(_audio_button);
        _4.Fsm.Event("up");
    }


    /// <summary>
    /// Freezes scaled time and shows the return window; return_yes resumes the round and return_no
    /// ends it.
    /// </summary>
    public void button_game_pause()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        Time.timeScale = 0;
        _window_return.SetActive(true);
    }
    /// <summary>
    /// In-game sound toggle sharing volume_copy with start_video; only this button's sprite is
    /// swapped.
    /// </summary>
    public void button_game_voice()
    {
        if (Managers._Audio.Sound_volume == 0)
        {
            Managers._Audio.Sound_volume = volume_copy;
            _button_game_audioSwitch.sprite = _button_game_sprite_start;
        }
        else
        {
            volume_copy = Managers._Audio.Sound_volume;

            Managers._Audio.Sound_volume = 0;
            _button_game_audioSwitch.sprite = _button_game_sprite_close;
        }
        Managers._Audio.Play_sound(_audio_button_down);
    }


    public void return_no()
    {
        Managers._Audio.Play_sound(_audio_button_down);
        _window_return.SetActive(false);
        // Time resumes before button_restart runs, because its coroutine waits in scaled seconds.
        Time.timeScale = 1;

        // Stops and disables the current round's controller so it does no further work before
        // Button_restart destroys the round.
        if (_game_controller)
        {
            _game_controller.Scene_stop();
            _game_controller.enabled = false;
        }

        // GameObject.Find only sees active objects; when a player is found, the easy_touch object
        // it holds is destroyed.
        if (GameObject.Find("player"))
        {
            player_move _player_move = GameObject.Find("player").GetComponent<player_move>();
            Destroy(_player_move.easy_touch);
        }

        button_restart();
    }
    /// <summary>
    /// Only closes the window and resumes time; the round keeps running.
    /// </summary>
    public void return_yes()
    {
        Managers._Audio.Play_sound(_audio_button_down);
        _window_return.SetActive(false);
        Time.timeScale = 1;
    }



    //this function is useed by score 
    public void open_gameover()
    {
        // The active check makes repeat calls do nothing, so the interstitial ad and the opening
        // event run once while the panel is up.
        if (!_gameover.activeInHierarchy)
        {
            _advert.ShowInterstitalAD();
            _gameover.SetActive(true);
            // The panel's scale is set to zero before the FSM's gameover_anima event is sent.
            _gameover.transform.localScale = Vector3.zero;
            _gameover_fsm.Fsm.Event("gameover_anima");
        }
    }

    public void close_gameover()
    {
        // Runs only when the FSM's can_close flag is true, then clears it, so repeated calls do
        // nothing until the FSM sets it again.
        if (_gameover_fsm.Fsm.Variables.FindFsmBool("can_close").Value == true)
        {
            _gameover_fsm.Fsm.Event("game_anima");

            // The panel is deactivated after 0.6 seconds, leaving that time for the game_anima
            // event.
            StartCoroutine(gameover_active_false());
            _gameover_fsm.Fsm.Variables.FindFsmBool("can_close").Value = false;
        }
    }

    IEnumerator gameover_active_false()
    {
        yield return new WaitForSeconds(0.6f);
        _gameover.SetActive(false);
    }

    /// <summary>
    /// Stops the running scene and disables its controller before the delayed game-over. This
    /// throws if no round has been started, because _game_controller is then null.
    /// </summary>
    public void game_over()
    {
        _game_controller.Scene_stop();
        _game_controller.enabled = false;
        StartCoroutine(r_game_over());
    }

    /// <summary>
    /// Waits 2 seconds of scaled time, so a pause delays it, before opening the game-over panel;
    /// game_over_init runs then, and the score is shown half a second later.
    /// </summary>
    IEnumerator r_game_over()
    {
        yield return new WaitForSeconds(2f);

        open_gameover();


        _data_controller.game_over_init();//设置最高分
        yield return new WaitForSeconds(0.5f);
        _data_controller.game_over_score_show();
    }

    /// <summary>
    /// The score is zeroed at once while the rest of the reset happens in Button_restart;
    /// button_restart_bool blocks another restart until that coroutine finishes.
    /// </summary>
    public void button_restart()
    {
        Managers._Audio.Play_sound(_audio_button_down);

        if (!button_restart_bool)
        {
            button_restart_bool = true;

            _data_controller.score = 0;
            StartCoroutine(Button_restart());
        }
    }
    IEnumerator Button_restart()
    {
        // If paused, time resumes first, because the WaitForSeconds below counts scaled time and
        // would never finish at a time scale of 0.
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1;
            _window_return.SetActive(false);
        }
        // Hides the in-game screen and closes the game-over panel if its FSM allows it.
        _game.SetActive(false);
        close_gameover();



        yield return new WaitForSeconds(0.5f);

        // After half a second, role selection and the money display reappear and both round flags
        // are cleared so a new round can be started.
        _UI_controller.Color_a(_selectrole, 1, 1);
        _UI_controller.Color_a(_money, 1, 1);

        button_restart_bool = false;
        select_role_finish = false;

        Managers._Audio.Switch_background_sound(_audio_game_background1);
        // _game_controller is null if no round was ever started. The Unity null check also treats an already
        // destroyed game as false.
        if (_game_controller)
        {
            Destroy(_game_controller.gameObject);
        }
    }


}
