// The start, the menus, coin packs, roles, sound, windows and test keys.
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void Start_shows_the_start_screen_with_ten_coins_and_role_one_owned()
    {
        // The test checks the managers' start-up and the banner through log lines.
        Assert.True(Logged("all managers started up"));
        Assert.Equal(ManagerStatus.Started, Managers._Audio.status);
        Assert.True(Logged("Ad: a banner would show"));
        Assert.True(Shown("Start"));
        Assert.Equal("play", Event("Start"));
        Assert.Equal("10", Text("Money Panel/Money"));
        // players holds one flag per role, 1 when owned, and only role one starts owned.
        Assert.Equal(new[] { 1, 0, 0, 0 }, scene.data.players);
    }

    [Fact]
    public void Start_screen_and_role_selector_switch_and_fades_block_other_taps()
    {
        // The Select_close tap during the fade-in is ignored, so after a second the selector is
        // open, not closed.
        Do("tap start_start", "tap Select_close", "wait 1");
        Assert.True(Shown("Select Role"));
        Assert.True(Shown("Money Panel"));
        Assert.False(Shown("Start"));
        // Role three is priced 100, role one shows as bought and role two offers Buy.
        Assert.Equal("100", Text("Select Role/Mask3/Price 3"));
        Assert.True(Shown("Select Role/Mask1/Bought 1"));
        Assert.True(Shown("Select Role/Mask2/Buy 2"));

        Do("tap Select_close", "wait 1");
        Assert.True(Shown("Start"));
        Assert.False(Shown("Select Role"));
        Assert.False(Shown("Money Panel"));
    }

    [Fact]
    public void Shop_opens_and_closes_back_to_the_start_screen()
    {
        Do("tap start_shop", "wait 1");
        Assert.True(Shown("Shop"));
        Assert.True(Shown("Money Panel"));
        Do("tap shop_close", "wait 1");
        Assert.True(Shown("Start"));
        Assert.False(Shown("Shop"));
        Assert.False(Shown("Money Panel"));
    }

    [Fact]
    public void Coin_packs_are_unpaid_here_and_a_paid_pack_credits_through_GetMoney()
    {
        // Until set_paid is called, billing refuses pack 101 and logs it, and money stays at 10.
        Do("tap buy_1", "wait 1");
        Assert.True(Logged("Billing: 101 not paid"));
        Assert.Equal(10, scene.data.money);

        scene.billing.set_paid();
        Do("tap buy_2", "wait 1.1");
        // Pack two credits 1000: 10 + 1000 = 1010, and the popup names the amount.
        Assert.Equal(1010, scene.data.money);
        Assert.Equal("1010", Text("Money Panel/Money"));
        Assert.Equal("get 1000 gold", Text("Not Enough Popup(Clone)/Not Enough Text(Clone)"));
    }

    [Fact]
    public void Buying_a_role_takes_its_price_unlocks_it_and_then_selects_it()
    {
        // Role two costs 10, exactly the starting coins, so the prompt opens.
        Do("tap start_start", "wait 1", "tap Select_role_2");
        Assert.True(Shown("Buy Prompt"));
        Assert.Contains("spend 10 Gold", Text("Buy Prompt/Prompt"));

        // Yes spends the 10, leaving 0, sets the role's flag to 1 and swaps Buy for Bought.
        Do("yes");
        Assert.False(Shown("Buy Prompt"));
        Assert.Equal("0", Text("Money Panel/Money"));
        Assert.Equal(1, scene.data.players[1]);
        Assert.True(Shown("Select Role/Mask2/Bought 2"));
        Assert.False(Shown("Select Role/Mask2/Buy 2"));

        // Tapping an owned role selects it, storing 2 and moving Highlight under Mask2.
        Do("tap Select_role_2");
        Assert.Equal(2, scene.buttons.player_selective);
        Assert.Equal("Mask2", GameObject.Find("Highlight").transform.parent.gameObject.name);
    }

    [Fact]
    public void A_role_short_of_coins_shows_the_popup_and_a_stale_yes_sends_to_the_shop_and_back()
    {
        // Role three's price of 100 is more than the 10 coins held, so the popup shows instead of
        // the prompt.
        Do("tap start_start", "wait 1", "tap Select_role_3");
        Assert.False(Shown("Buy Prompt"));
        Assert.Equal("Not enough gold COINS", Text("Not Enough Popup(Clone)/Not Enough Text(Clone)"));

        // The Yes button keeps its purchase until the next prompt or close_popbox.
        Do("tap Select_role_2", "yes", "yes", "wait 1");
        // The first yes buys role two and spends all 10. The second yes is still bound to that
        // purchase, finds 0 coins and sends the player to the shop.
        Assert.Equal(0, scene.data.money);
        Assert.True(Shown("Shop"));
        Assert.False(Shown("Select Role"));
        // Closing a shop opened from the selector returns to the selector and its money panel.
        Do("tap shop_close", "wait 1");
        Assert.True(Shown("Select Role"));
        Assert.True(Shown("Money Panel"));
        Assert.False(Shown("Shop"));
    }

    [Fact]
    public void Closing_the_prompt_unbinds_its_yes()
    {
        // After close_popbox, yes changes nothing: money stays 10 and role two stays unowned.
        Do("tap start_start", "wait 1", "tap Select_role_2", "tap close_popbox", "yes");
        Assert.False(Shown("Buy Prompt"));
        Assert.Equal(10, scene.data.money);
        Assert.Equal(0, scene.data.players[1]);
    }

    [Fact]
    public void Sound_toggles_sliders_and_music_fade()
    {
        // Tapping start_video silences the listener and switches its sprite to sound off.
        Do("tap start_video");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("sound off", scene.sound_button.sprite.name);
        // Moving either slider turns sound back on at 1 and sets that source's volume.
        Do("tap OnSoundValue_audio 0.5", "tap OnSoundValue_bg 0.3");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0.5f, scene.effects.volume);
        Assert.Equal(0.3f, scene.music.volume);

        // The in-game button also mutes, with its own sprite, and start_video then restores the
        // volume to 1.
        Do("tap button_game_voice");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("game sound off", scene.game_sound_button.sprite.name);
        Do("tap start_video");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("sound on", scene.sound_button.sprite.name);
        // On_sound_toggle pauses the listener rather than changing the volume.
        Do("tap On_sound_toggle");
        Assert.True(AudioListener.pause);

        // The switch fades the music. After 1 second the old clip still plays at between 0.1 and
        // 0.2, down from 0.3. After 2.1 seconds the new clip plays at the slider's 0.3.
        Managers._Audio.Switch_background_sound(new AudioClip("next"));
        Do("wait 1");
        Assert.Equal("menu music", scene.music.clip.name);
        Assert.InRange(scene.music.volume, 0.1f, 0.2f);
        Do("wait 1.1");
        Assert.Equal("next", scene.music.clip.name);
        Assert.Equal(0.3f, scene.music.volume);
        Assert.True(scene.music.isPlaying);
    }

    [Fact]
    public void Quit_state_and_video_windows_and_button_feedback()
    {
        Do("tap start_Quit");
        Assert.Equal("open", Event("Quit Window"));
        Do("tap Quit_no");
        Assert.Equal("close", Event("Quit Window"));

        // The scrollbar is moved off its end, to show that closing State puts it back at 1.
        Canvas("State/Scrollbar Vertical").GetComponent<UnityEngine.UI.Scrollbar>().value = 0.2f;
        Do("tap start_state");
        Assert.Equal("open", Event("State"));
        Do("tap state_close");
        Assert.Equal("close", Event("State"));
        Assert.Equal(1, Canvas("State/Scrollbar Vertical").GetComponent<UnityEngine.UI.Scrollbar>().value);

        Do("tap video_close", "tap buy_3_down", "tap button_player_up_4");
        Assert.Equal("close", Event("Video"));
        // buy_3_down and button_player_up_4 give press feedback, as down and up events on the pack
        // and on the role.
        Assert.Equal("down", Event("Shop/Pack 3"));
        Assert.Equal("up", Event("Select Role/Mask4/Role 4"));

        Do("tap Quit_yes");
        // Quit_yes only raises the quit flag.
        Assert.True(Application.quit_requested);
    }

    [Fact]
    public void Test_keys()
    {
        // Before a round, Q and P only bring up the best-score animation, and nothing logs 1.
        Do("key Q", "key P");
        Assert.Equal("start_show", Event("Gameover/Best"));
        Assert.False(Logged("1"));
        Do("tap start_start", "wait 1", "tap Select_role_start", "wait 1", "key M", "key M");
        // Two M presses from 10 leave 6.
        Assert.Equal(6, GameObject.Find("player").GetComponent<player_move>().life_time);
        Do("key N", "key Y", "key P");
        // After N, Y and P, life is back to 10, and both the stats line and 1 are logged.
        Assert.Equal("10", Text("Game Panel/Life"));
        Assert.True(Logged("移动速度:3攻击力1"));
        Assert.True(Logged("1"));
        Do("key R", "wait 0.1");
        // R removes every cube.
        Assert.Empty(GameObject.FindGameObjectsWithTag("cube"));
        Do("key Escape");
        // Escape quits the same way as Quit_yes.
        Assert.True(Application.quit_requested);
    }
}
