/*
 * Keeps the player's coins, current score and best score, shows them in UI texts, and saves coins,
 * character unlock flags and the best score through PlayerPrefs. Start loads the saved coins and
 * unlock flags before anything else reads them. add_score and add_money either change the value at
 * once or start a one-second coroutine that counts the shown number up frame by frame. At game
 * over, game_over_init fills the result texts, then game_over_score_show counts up to the final
 * score. If that score beats the stored best, it saves it and fires "start_show" on the best-score
 * text's PlayMakerFSM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class data_controller : MonoBehaviour
{
    [SerializeField] Text _money_text;
    [SerializeField] Text _score_text;
    [SerializeField] Text _over_score_main;
    [SerializeField] Text _over_score_max;

    /// <summary>
    /// Number of unlock entries players_flush reads. The list built in Start must hold at least
    /// this many items, and its initializer supplies four.
    /// </summary>
    public static int player_number = 4;
    public int player1_price;
    public int player2_price;
    public int player3_price;
    public int player4_price;

    public int money;
    public int score;

    public List<int> players;

    void Start()
    {
        //初始化已解锁角色
        players = new List<int>(player_number) { 0, 0, 0, 0 };
        // Character 0 is stored as unlocked before the flags are read, so players_flush sees 1 for
        // it.
        PlayerPrefs.SetInt("player0", 1);
        money = PlayerPrefs.GetInt("money", 10);
        players_flush();
        // Adding zero writes the loaded amount to the money text and saves it back.
        add_money(0);
    }

    public void players_flush()
    {
        for (int i = 0; i < player_number; i++)
        {
            // An entry keeps its current value, 0 after Start, when no key for it has been saved.
            players[i] = PlayerPrefs.GetInt("player" + i, players[i]);
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Q))
            _over_score_max.GetComponent<PlayMakerFSM>().Fsm.Event("start_show");
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// 积累分数，计分，加分
    public void add_score(int add = 0, bool blush = false, bool is_lerp = false) //然后积分统一计算方式，blush=准备下一轮第一轮积分计算，最后的积分计算
    {
        if (blush) //下一轮回到原点时给记分板设置为0
        {
            score = 0;
            _score_text.text = score.ToString("0");
        }
        else if (is_lerp) //加分动画
        {
            float main = score;
            float target = score + add;
            add_score_show(main, target, 1.0f);
        }
        else //进行积分计算并且显示
        {
            score += add;
            _score_text.text = score.ToString("0");
        }
    }

    /// 加分动画
    public void add_score_show(float main, float target, float time)
    {
        StartCoroutine(score_lerp(main, target, 1.0f));
    }
    IEnumerator score_lerp(float main, float target, float time)
    {
        float _time = 0;
        _score_text.text = score.ToString("0");
        // Each frame's value is truncated to int. The step after the loop sets the exact target,
        // capped at 99999999: score 120 plus 30 ends at 150.
        while (_time / time < 1.0f)
        {
            _time += Time.deltaTime;
            score = ((int)Mathf.Lerp(main, target, _time / time));
            _score_text.text = score.ToString("0");
            yield return null;
        }
        if (target < 100000000)
        {
            score = ((int)target);
        }
        else
        {
            score = 99999999;
        }

        _score_text.text = score.ToString("0");
    }

    /// 积累金币，计算金额，发放金币
    public void add_money(int add = 0, bool is_lerp = false) //计算金币数量，然后积分统一计算方式，is_lerp：加钱失效
    {
        // The animated path never writes PlayerPrefs, so coins added this way are kept in memory
        // only until a later non-animated add or SaveMoney saves them.
        if (is_lerp) //加钱动画
        {
            float main = money;
            float target = money + add;
            add_money_show(main, target, 1.0f);
        }
        else //进行金额计算并且显示
        {
            money += add;
            _money_text.text = money.ToString("0");
            PlayerPrefs.SetInt("money", money);
        }
    }

    public void SaveMoney(int moneyAdd)
    {
        // Unlike add_money, this saves the new total without refreshing the money text.
        money += moneyAdd;
        PlayerPrefs.SetInt("money", money);
    }

    /// 加钱动画显示
    public void add_money_show(float main, float target, float time)
    {
        StartCoroutine(money_lerp(main, target, 1.0f));
    }
    IEnumerator money_lerp(float main, float target, float time)
    {
        float _time = 0;
        _money_text.text = money.ToString("0");
        while (_time / time < 1.0f)
        {
            _time += Time.deltaTime;
            money = ((int)Mathf.Lerp(main, target, _time / time));
            _money_text.text = money.ToString("0");
            yield return null;
        }
        // Money is capped once the animation ends, so a target of 1000005 finishes as 999999.
        if (target < 999999)
        {
            money = ((int)target);
        }
        else
        {
            money = 999999;
        }
        _money_text.text = money.ToString("0");
    }

    /// 游戏结束显示控制
    public void game_over_init()
    {
        _over_score_main.text = "0";

        // GetInt returns 0 for a missing key, so a stored best of 0 and no saved best both show
        // "No History".
        if (PlayerPrefs.GetInt("score_max") != 0)
            _over_score_max.text = PlayerPrefs.GetInt("score_max").ToString();
        else
            _over_score_max.text = "No History";
    }
    /// 显示动画分数
    public void game_over_score_show()
    {
        StartCoroutine(Game_over_score_show(0, score, 0.50f));
    }
    IEnumerator Game_over_score_show(float main, float target, float time) //展现最终分数
    {
        float _time = 0;

        while (_time / time < 1.0f)
        {
            _time += Time.deltaTime;
            _over_score_main.text = ((int)Mathf.Lerp(main, target, _time / time)).ToString();
            yield return null;
        }
        _over_score_main.text = target.ToString();

        // Only a strictly higher score replaces the stored best; a tie leaves it unchanged and
        // fires no event.
        if ((int)target > PlayerPrefs.GetInt("score_max"))
        {
            yield return new WaitForSeconds(0.2f);
            Game_over_score_show2(target);
        }
    }
    private void Game_over_score_show2(float target) //破纪录时的分数显示
    {
        _over_score_max.text = target.ToString();
        PlayerPrefs.SetInt("score_max", (int)target);
        _over_score_max.GetComponent<PlayMakerFSM>().Fsm.Event("start_show");
    }
}
