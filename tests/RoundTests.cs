// A round starts, blocks and modes, moving and jumping.
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : RoundPlay
{
    [Fact]
    public void A_round_starts_with_the_selected_role_the_opening_row_and_full_life()
    {
        // Role 2 is bought first, so it can be selected.
        Begin(2);
        Do("wait 2.1");
        Assert.Equal(player_move.player_ID.player2, player.Player_ID);
        Assert.Equal(4.8f, player.move_speed, 3);
        Assert.True(Shown("Game Panel"));
        Assert.False(Shown("Select Role"));
        Assert.Equal("10", Text("Game Panel/Life"));
        Assert.Equal("0", Text("Game Panel/Score"));
        Assert.Equal(game_controller.Game_mode.sure, round.game_mode);
        cube[] row = GameObject.FindGameObjectsWithTag("cube").Select(o => o.GetComponent<cube>()).ToArray();
        Assert.Equal(12, row.Length);
        // The opening row lies on Y(0) = -2.5, with one block in each of twelve distinct columns.
        Assert.All(row, c => Assert.Equal(-2.5f, c.transform.position.y, 2));
        Assert.Equal(12, row.Select(c => c.transform.position.x).Distinct().Count());
        Assert.Equal(-1.415f, player.transform.position.y, 2);
        Assert.Equal("game music", scene.music.clip.name);
    }

    [Fact]
    public void Blocks_fall_in_free_columns_tween_land_and_turn_solid()
    {
        Begin();
        Do("wait 5.02");
        // Only the first spawned block, at 5.02 seconds, is above y = 0; it stays a trigger while
        // falling, and cube_positions holds its column.
        cube spawned = GameObject.FindGameObjectsWithTag("cube").Select(o => o.GetComponent<cube>()).Single(c => c.transform.position.y > 0);
        Assert.True(spawned.GetComponent<Collider2D>().isTrigger);
        Assert.Single(round.cube_positions);
        Do("wait 0.9");
        Assert.True(spawned.is_tween);
        Assert.InRange(spawned.transform.position.y, 4.5f, 6);
        Do("wait 1.5");
        Assert.False(spawned.is_tween);
        Assert.False(spawned.GetComponent<Collider2D>().isTrigger);
        // Y(1) = -2.5 + 1.07 = -1.43, so the block comes to rest on top of the opening row.
        Assert.Equal(-1.43f, spawned.transform.position.y, 1);
        Assert.True(Logged("sure"));
        PlayMakerFSM camera = GameObject.Find("Main Camera").GetComponent<PlayMakerFSM>();
        Assert.Contains("shake", camera.Fsm.events);
        Assert.True(camera.Fsm.Variables.FindFsmVector3("shake").Value.x > 0);

        // From the ninth second the oldest column is freed as each block comes.
        Do("wait 3");
        Assert.Equal(4, round.cube_positions.Count);

        // With eleven columns taken, the next block goes to the twelfth.
        round.cube_positions.Clear();
        // Columns X(0) to X(10) are marked as taken, so the only free one is X(11) = -5.885 + 11 *
        // 1.07 = 5.885.
        round.cube_positions.AddRange(Enumerable.Range(0, 11).Select(i => new Vector3(X(i), 6, 0)));
        round.Create_cube();
        Assert.Equal(new Vector3(X(11), 6, 0), round.cube_positions.Last());
    }

    [Fact]
    public void Modes_go_from_sure_to_normal_then_to_a_special_mode_and_back()
    {
        Begin();
        // Each wait ends with the field cleared and the life filled, so the round lasts.
        for (int i = 0; i < 9; i++)
        {
            // Nine five-second steps are 45 seconds of round time, after which the round has
            // reached Normal mode.
            Do("wait 5", "key N", "key R");
        }
        Assert.Equal(game_controller.Game_mode.Normal, round.game_mode);
        Assert.Equal("Normal", round.GetComponentInChildren<TextMesh>().text);
        Assert.Equal("start", round.GetComponentInChildren<ModeClue>().GetComponent<PlayMakerFSM>().Fsm.LastEvent);
        for (int i = 0; i < 6; i++)
        {
            // Six more steps bring the round to 75 seconds, by which time it has left Normal.
            Do("wait 5", "key N", "key R");
        }
        Assert.NotEqual(game_controller.Game_mode.Normal, round.game_mode);
        // The mode label shows the enum name of the current mode.
        Assert.Equal(round.game_mode.ToString(), round.GetComponentInChildren<TextMesh>().text);
        for (int i = 0; i < 5; i++)
        {
            // Five more steps, to 100 seconds, bring the round back to Normal.
            Do("wait 5", "key N", "key R");
        }
        Assert.Equal(game_controller.Game_mode.Normal, round.game_mode);
    }

    [Fact]
    public void Modes_set_their_odds_and_crazy_gives_back_its_interval()
    {
        Begin();
        // Crazy mode sets a 0.3 interval and eight positions; starting Normal afterwards puts the
        // interval back to 1.
        round.model_start(game_controller.Game_mode.crazy);
        Assert.Equal(0.3f, round.time_interval);
        Assert.Equal(8, round.positions_number);
        round.model_start(game_controller.Game_mode.Normal);
        Assert.Equal(1, round.time_interval);
        round.model_start(game_controller.Game_mode.tierce);
        // In tierce mode exactly one of the four plain colours gets odds of 1, and the four
        // special kinds get none.
        Assert.Equal(1, new[] { round.red_odds, round.green_odds, round.blue_odds, round.yellow_odds }.Count(o => o == 1));
        Assert.Equal(0, round.gold_odds + round.artillery_odds + round.bomb_odds + round.iron_odds);
    }

    [Fact]
    public void Random_blocks_follow_their_odds_and_odds_off_one_give_yellow()
    {
        Begin();
        // The odds sum to 1. Over 2000 draws the expected counts are about 400 red at 0.2, 200
        // gold at 0.1 and 66 artillery at 0.033, and the ranges allow for chance.
        string[] drawn = Enumerable.Range(0, 2000).Select(i => round.Random_cube(0.2f, 0.2f, 0.2f, 0.2f, 0.1f, 0.033f, 0.033f, 0.034f).name).ToArray();
        Assert.InRange(drawn.Count(n => n == "red cube"), 330, 470);
        Assert.InRange(drawn.Count(n => n == "gold cube"), 140, 260);
        Assert.InRange(drawn.Count(n => n == "artillery cube"), 30, 110);
        // The odds sum to 0.5 here, and the draw that falls outside them gives yellow.
        Assert.Equal("yellow cube", round.Random_cube(0.5f, 0, 0, 0, 0, 0, 0, 0).name);
        // Only the third weight is non-zero, and it gives blue.
        Assert.Equal("blue cube", round.Random_cube_sure(0, 0, 3, 0).name);
    }

    [Fact]
    public void A_spawn_on_a_full_column_hurts_the_player()
    {
        Begin();
        round.Create_cube_row1(6);
        round.Create_cube();
        // Life drops from 10 to 8, and the panel shows the same value.
        Assert.Equal(8, player.life_time);
        Assert.Equal("8", Text("Game Panel/Life"));
    }

    [Fact]
    public void The_stick_moves_the_player_until_a_block_or_a_wall_stops_it()
    {
        Begin();
        Quiet();
        float start = player.transform.position.x;
        Do("stick 1", "wait 0.98", "stick 0");
        // The move is checked to one decimal place. A rotation.y of 0 means the player faces
        // right.
        Assert.Equal(start + 3, player.transform.position.x, 1);
        Assert.Equal(0, player.transform.rotation.y);

        // A blue block at column 9 sits at X(9) = 3.745 on row 1, so the player stops short of it.
        Block(cube.Cube_ID.blue, 9, 1);
        Do("stick 0.3", "wait 2", "stick 0");
        Assert.InRange(player.transform.position.x, 2.8f, 2.85f);

        Do("stick -1", "wait 4", "stick 0");
        // The left wall stops the player near X(0) = -5.885. A rotation.y of 1 is a 180° turn
        // about Y, so the player faces left.
        Assert.InRange(player.transform.position.x, -6.1f, -5.9f);
        Assert.Equal(1, player.transform.rotation.y, 3);
    }

    [Fact]
    public void Jumps_go_only_off_blocks_unless_invincible()
    {
        Begin();
        Quiet();
        // A leap from the row lifts the player above y = 0 within 0.3 seconds, and the next wait
        // lets it land.
        Do("leap", "wait 0.3");
        Assert.True(player.transform.position.y > 0);
        Do("wait 1");

        Object.Destroy(Blocks(cube.Cube_ID.red)[5].gameObject);
        Do("wait 1", "leap", "wait 0.3");
        // The player is left at about row-0 height, so the leap did not lift it.
        Assert.Equal(-2.485f, player.transform.position.y, 1);

        // After open_GOD the same leap lifts the player again.
        player.open_GOD();
        Do("leap", "wait 0.3");
        Assert.True(player.transform.position.y > -1);
    }

    [Fact]
    public void Role_two_jumps_twice_in_the_air()
    {
        Begin(2);
        Quiet();
        Do("leap", "wait 0.3");
        float first = player.transform.position.y;
        Do("leap", "wait 0.3");
        // The leap made in the air climbs more than a unit above the first one.
        Assert.True(player.transform.position.y > first + 1);
        float rising = player.GetComponent<Rigidbody2D>().velocity.y;
        Do("leap");
        // A third press adds no upward speed.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y < rising);
    }

    [Fact]
    public void Role_four_glides_while_jump_is_held()
    {
        Begin(4);
        Quiet();
        Do("leap", "wait 0.5");
        // While jump is held, gravity is 0.1, and releasing it restores 4.
        Assert.Equal(0.1f, player.GetComponent<Rigidbody2D>().gravityScale);
        Do("unleap");
        Assert.Equal(4, player.GetComponent<Rigidbody2D>().gravityScale);
    }
}
