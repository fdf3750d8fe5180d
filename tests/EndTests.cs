// Game over, pause and restart.
using UnityEngine;
using Xunit;

public class EndTests : RoundPlay
{
    /// <summary>
    /// Five M presses of 2 each take the starting life of 10 to 0.
    /// </summary>
    private void Die()
    {
        Do("key M", "key M", "key M", "key M", "key M");
    }

    [Fact]
    public void Game_over_stops_the_scene_then_counts_the_score_and_keeps_the_best()
    {
        Begin();
        // The wait and the attack make sure a shot is in flight when the player dies.
        Do("wait 6", "attack");
        GameObject shot = GameObject.FindWithTag("arms");
        scene.data.add_score(120);
        Die();
        // Death at once disables the game controller and hides the flying shot.
        Assert.False(round.enabled);
        Assert.False(shot.activeSelf);
        int blocks = GameObject.FindGameObjectsWithTag("cube").Length;
        Do("wait 1.9");
        // An unchanged block count over 1.9 seconds shows that spawning stopped; the panel appears
        // only after about 2.1 seconds.
        Assert.Equal(blocks, GameObject.FindGameObjectsWithTag("cube").Length);
        Assert.False(Shown("Gameover"));

        Do("wait 0.2");
        Assert.True(Shown("Gameover"));
        Assert.True(Logged("Ad: an interstitial would show"));
        // The first panel reads No History; the score and the best appear only after
        // close_gameover is tapped and 1.2 seconds pass.
        Assert.Equal("No History", Text("Gameover/Best"));
        Do("tap close_gameover", "wait 1.2");
        Assert.True(Shown("Gameover"));
        Assert.Equal("120", Text("Gameover/Score"));
        Assert.Equal("120", Text("Gameover/Best"));
        // The best is stored in PlayerPrefs under score_max, which lasts through the restart
        // below.
        Assert.Equal(120, PlayerPrefs.GetInt("score_max"));
        Assert.Equal("start_show", Event("Gameover/Best"));

        // A second close_gameover tap hides the panel within 0.7 seconds.
        Do("tap close_gameover", "wait 0.7");
        Assert.False(Shown("Gameover"));

        // A second round with a lower score keeps the best, and opens the panel again.
        Do("tap button_restart", "wait 1.6", "tap Select_role_start", "wait 0.1");
        Assert.Equal("0", Text("Game Panel/Score"));
        scene.data.add_score(50);
        Die();
        Do("wait 3.3");
        Assert.True(Shown("Gameover"));
        Assert.Equal("50", Text("Gameover/Score"));
        // 50 is below the stored 120, so both Best and score_max keep 120.
        Assert.Equal("120", Text("Gameover/Best"));
        Assert.Equal(120, PlayerPrefs.GetInt("score_max"));
    }

    [Fact]
    public void Game_over_removes_coins_and_halts_props()
    {
        Begin();
        Quiet();
        cube gold = Block(cube.Cube_ID.gold, 8, 1);
        Do("wait 0.02");
        // Breaking the gold block releases coins, and Create_prop adds a prop that is falling 0.5
        // seconds later.
        gold.Die();
        round.Create_prop();
        Do("wait 0.5");
        GameObject prop = GameObject.FindWithTag("prop");
        Die();
        float y = prop.transform.position.y;
        Do("wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("gold"));
        // The prop's height holds to within 0.1 for a second after death, so props stop falling.
        Assert.Equal(y, prop.transform.position.y, 1);
    }

    [Fact]
    public void Pause_stops_time_until_resumed_and_keys_toggle_it()
    {
        Begin();
        Do("wait 1", "tap button_game_pause");
        Assert.True(Shown("Return Window"));
        // Game_time is read before the paused wait, to show that two paused seconds add nothing.
        float time = round.Game_time;
        Vector3 at = player.transform.position;
        Do("wait 2", "attack");
        Assert.Equal(time, round.Game_time);
        // No arms object means the attack did nothing while paused.
        Assert.Null(GameObject.FindWithTag("arms"));
        // return_yes resumes the game; after a second of play, Game_time has moved on.
        Do("tap return_yes", "wait 1");
        Assert.False(Shown("Return Window"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(round.Game_time > time);

        Do("key I");
        Assert.Equal(0, Time.timeScale);
        Do("key I", "key T");
        Assert.Equal(0, Time.timeScale);
        Do("key G");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Leaving_from_the_pause_window_stops_the_round_and_restarts()
    {
        Begin();
        // return_no leaves the round: time runs at 1 again, the controller stops and the touch
        // canvas is removed.
        Do("wait 1", "tap button_game_pause", "tap return_no", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(round.enabled);
        Assert.Null(GameObject.Find("EasyTouchControlsCanvas"));
        Do("wait 1.5");
        // Within 1.5 seconds the role selector is back and the Game object is gone.
        Assert.True(Shown("Select Role"));
        Assert.Null(GameObject.Find("Game"));
    }

    [Fact]
    public void Restart_goes_back_to_the_role_selector_once_and_a_new_round_can_start()
    {
        Begin();
        scene.data.add_score(30);
        Die();
        // Restart is tapped twice in a row, and the asserts expect it to act only once.
        Do("wait 3.5", "tap button_restart", "tap button_restart");
        Assert.Equal(0, scene.data.score);
        Assert.False(Shown("Game Panel"));
        Do("wait 0.5");
        Assert.Equal(2, scene.buttons.GetComponent<UI_controller>().is_play_animator);
        Do("wait 1");
        Assert.True(Shown("Select Role"));
        Assert.True(Shown("Money Panel"));
        Assert.False(Shown("Gameover"));
        Assert.Null(GameObject.Find("Game"));
        Do("wait 2");
        // The menu music is back two seconds later.
        Assert.Equal("menu music", scene.music.clip.name);

        // A new round starts from the selector, with a live player at its full life of 10.
        Do("tap Select_role_start", "wait 0.1");
        Assert.NotNull(GameObject.Find("Game"));
        Assert.True(GameObject.Find("player").GetComponent<player_move>().is_live);
        Assert.Equal("10", Text("Game Panel/Life"));
    }
}
