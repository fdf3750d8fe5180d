// Blocks and the player, coins, props, life and invincibility.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FieldTests : RoundPlay
{
    [Fact]
    public void A_landed_block_falling_on_the_player_hurts_and_pushes_but_not_while_tweening_or_invincible()
    {
        Begin();
        Quiet();
        // The fourth argument makes the block fall. Dropped at column 5, row 5, it must take one
        // life, 10 to 9, and push the player up past y −1 within 1.6 seconds.
        Block(cube.Cube_ID.blue, 5, 5, true);
        Do("wait 1.6");
        Assert.Equal(9, player.life_time);
        Assert.True(player.transform.position.y > -1);
        Do("wait 2");

        // Place puts the player at column 4, row 1, directly under a block dropped one row above.
        // Life stays at 9, as the title says, because the block is still tweening.
        Place(4, 1);
        Block(cube.Cube_ID.blue, 4, 2, true);
        Do("wait 0.5");
        Assert.Equal(9, player.life_time);
        Do("wait 2");

        // While invincible, the player loses no life to the block falling at column 7.
        player.open_GOD();
        Place(7, 1);
        Block(cube.Cube_ID.blue, 7, 5, true);
        Do("wait 1.6");
        Assert.Equal(9, player.life_time);
    }

    [Fact]
    public void Role_three_crushes_falling_blocks_for_score_and_dies_on_a_bomb()
    {
        Begin(3);
        Quiet();
        // Role three breaks a falling blue on contact, which scores 10, the same as breaking one
        // block, and the player lives.
        cube falling = Block(cube.Cube_ID.blue, 5, 4, true);
        Do("wait 2.5");
        Assert.False(falling);
        Assert.Equal("10", Text("Game Panel/Score"));
        Assert.True(player.is_live);

        // A falling bomb kills role three instead.
        Block(cube.Cube_ID.bomb, 5, 4, true);
        Do("wait 2.5");
        Assert.False(player.is_live);
    }

    [Fact]
    public void Artillery_clears_its_column_and_kills_the_player_under_it()
    {
        Begin();
        Quiet();
        Block(cube.Cube_ID.blue, 8, 1);
        Block(cube.Cube_ID.artillery, 8, 4, true);
        Do("wait 3");
        // No cube may remain within 0.1 of column 8's x.
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("cube"), o => Mathf.Abs(o.transform.position.x - X(8)) < 0.1f);
        Assert.Equal(11, Blocks(cube.Cube_ID.red).Length);
        Assert.True(player.is_live);

        // At column 5 the artillery falls on the player and kills it.
        Block(cube.Cube_ID.artillery, 5, 4, true);
        Do("wait 2");
        Assert.False(player.is_live);
    }

    [Fact]
    public void A_gold_block_drops_five_coins_that_the_player_collects_or_a_block_crushes()
    {
        Begin();
        Quiet();
        cube gold = Block(cube.Cube_ID.gold, 6, 1);
        Do("wait 0.02");
        gold.Die();
        // Coins still on the field plus coins already added to money beyond the starting 10 must
        // total 5, so an early pickup does not break the count.
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("gold").Length + scene.data.money - 10);
        Do("wait 2");
        GameObject[] coins = GameObject.FindGameObjectsWithTag("gold");
        int money = scene.data.money;
        // Putting the player 0.5 above a coin collects it: the coin is gone and money rises by
        // exactly 1, which the Money panel shows.
        player.transform.position = coins[0].transform.position + new Vector3(0, 0.5f, 0);
        Do("wait 0.1");
        Assert.False(coins[0]);
        Assert.Equal(money + 1, scene.data.money);
        Assert.Equal((money + 1).ToString(), Text("Money Panel/Money"));

        // Inverts the column centres the test assumes, 1.07 × column − 5.885. A coin at x ≈ −0.535
        // gives (−0.535 + 5.885) / 1.07 = 5, which is column 5.
        int column = Mathf.RoundToInt((coins[1].transform.position.x + 5.885f) / 1.07f);
        Block(cube.Cube_ID.blue, column, 5, true);
        Do("wait 2");
        // The crushed coin is gone but money stays at money + 1, so crushing a coin pays nothing.
        Assert.False(coins[1]);
        Assert.Equal(money + 1, scene.data.money);
    }

    private void Drop(Prop.Prop_ID kind)
    {
        // Reads the prefab from game_controller's private field named _prop_ plus the enum name,
        // such as _prop_blue. If either name changes, GetField returns null and this line throws.
        GameObject prefab = (GameObject)typeof(game_controller).GetField("_prop_" + kind, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(round);
        GameObject prop = Object.Instantiate(prefab);
        // The copy is dropped 1.5 above the player, and half a second later it must have been
        // picked up and destroyed.
        prop.transform.position = player.transform.position + new Vector3(0, 1.5f, 0);
        Do("wait 0.5");
        Assert.False(prop);
    }

    [Fact]
    public void Props_raise_speed_power_and_jump_heal_or_hit_and_say_so()
    {
        Begin();
        Quiet();
        Drop(Prop.Prop_ID.blue);
        // Each prop moves one stat a step: speed from 3 to 3.4, power from 1 to 1.2, gravity to
        // 4.5 with leap 750, the hit takes life from 10 to 8, and green heals back to 10.
        Assert.Equal(3.4f, player.move_speed, 3);
        Assert.Equal("SPEED UP", Pooled("Evaluate"));
        Drop(Prop.Prop_ID.orange);
        Assert.Equal(1.2f, player.arms_power, 3);
        Drop(Prop.Prop_ID.purple);
        Assert.Equal(4.5f, player.gravity_size);
        Assert.Equal(750, player.leap_size);
        // The gravity step also reaches the Rigidbody2D's gravityScale.
        Assert.Equal(4.5f, player.GetComponent<Rigidbody2D>().gravityScale);
        Drop(Prop.Prop_ID.hit);
        Assert.Equal(8, player.life_time);
        Drop(Prop.Prop_ID.green);
        Assert.Equal(10, player.life_time);
        // Equal compares in order, so this relies on FindObjectsOfType returning the texts in the
        // order they were made.
        Assert.Equal(new[] { "SPEED UP", "POWER UP", "SPL UP", "BLOOD UP" },
            Object.FindObjectsOfType<evaluate>().Select(e => e.GetComponent<TextMesh>().text));
    }

    [Fact]
    public void Props_stop_at_their_caps()
    {
        Begin();
        // Loops until the message changes. Speed reaches 3 + 5 × 0.4 = 5, and the next call
        // reports SPEED MAX without raising it.
        while (player.add_move_speed(0.4f) == "SPEED UP") { }
        Assert.Equal(5, player.move_speed, 3);
        Assert.Equal("SPEED MAX", player.add_move_speed(0.4f));
        while (player.add_arms_power(0.2f) == "POWER UP") { }
        Assert.Equal("POWER MAX", player.add_arms_power(0.2f));
        // Float steps of 0.2 from 1 need not land exactly on 3, hence the range.
        Assert.InRange(player.arms_power, 3, 3.2f);
        while (player.add_gravity_leap_size() == "SPL UP") { }
        Assert.Equal(6, player.gravity_size);
        // Leap starts at 700 and gains 50 a step, so 900 means four steps; gravity ends at 6.
        Assert.Equal(700 + 4 * 50, player.leap_size);
    }

    [Fact]
    public void Life_goes_down_by_two_or_the_damage_up_to_full_and_ends_at_zero()
    {
        Begin();
        Do("key M");
        Assert.Equal("8", Text("Game Panel/Life"));
        // RemoveBlood takes the amount given, 8 − 3 = 5, while AddBlood refills to 10 rather than
        // adding a fixed step.
        player.send_RemoveBlood(3);
        Assert.Equal("5", Text("Game Panel/Life"));
        player.send_AddBlood();
        Assert.Equal("10", Text("Game Panel/Life"));
        player.send_RemoveBlood(9);
        Assert.Equal(1, player.life_time);
        // From 1, a 2-point hit ends at 0 rather than −1, kills the player and turns off its
        // collider.
        Do("key M");
        Assert.Equal("0", Text("Game Panel/Life"));
        Assert.False(player.is_live);
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void Invincibility_flashes_and_delays_death_to_its_end()
    {
        Begin();
        player.open_GOD();
        // Five M presses take life to 0, but invincibility holds off death.
        Do("key M", "key M", "key M", "key M", "key M");
        Assert.Equal(0, player.life_time);
        Assert.True(player.is_live);
        Do("wait 0.5");
        Assert.NotEqual(Color.white, player.GetComponent<SpriteRenderer>().color);
        // Death comes by 8 seconds in all, when the flashing ends and the colour is white again.
        Do("wait 7.5");
        Assert.False(player.is_live);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void Role_three_invincibility_lasts_three_seconds()
    {
        Begin(3);
        // The role-three version is shorter: still on at 2.9 seconds and off by 3.1.
        player.open_GOD_player3();
        Do("wait 2.9");
        Assert.True(player.GOD_bool);
        Do("wait 0.2");
        Assert.False(player.GOD_bool);
    }
}
