// Shots, punches, group damage and its rewards, and role 4's blink.
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests : RoundPlay
{
    [Fact]
    public void A_shot_flies_the_way_the_player_faces_and_damages_the_whole_group()
    {
        Begin();
        Quiet();
        cube[] blues = { Block(cube.Cube_ID.blue, 1, 1), Block(cube.Cube_ID.blue, 2, 1) };
        // Stick -1 then 0 turns the player to face left and stops it, so the shot must travel
        // toward smaller x. The short wait lets the shot exist before it is looked up by its tag.
        Do("stick -1", "stick 0", "attack", "wait 0.02");
        GameObject shot = GameObject.FindWithTag("arms");
        float x = shot.transform.position.x;
        Do("wait 0.1");
        Assert.True(shot.transform.position.x < x - 0.5f);
        // Both blues drop from 5 to 4 although the shot hit only one, while the reds, another
        // colour, keep 5. No block broke, so the score stays 0.
        Assert.All(blues, c => Assert.Equal(4, c.life_time));
        Assert.All(Blocks(cube.Cube_ID.red), c => Assert.Equal(5, c.life_time));
        // On impact the shot hides itself and leaves a spark clone, which is gone within the next
        // 0.3 seconds.
        Assert.False(shot.activeSelf);
        Assert.NotNull(GameObject.Find("Spark(Clone)"));
        Do("wait 0.3");
        Assert.Null(GameObject.Find("Spark(Clone)"));
        Assert.Equal("0", Text("Game Panel/Score"));

        // A neighbour that its own share brings to zero breaks, though the block hit lives on.
        blues[0].life_time = 1;
        Do("attack", "wait 0.3");
        Assert.False(blues[0]);
        // 4 − 1 = 3: the surviving block still takes its share after its neighbour breaks.
        Assert.Equal(3, blues[1].life_time);
    }

    [Fact]
    public void Breaking_blocks_scores_rates_the_group_and_rewards_its_size()
    {
        Begin();
        Quiet();
        player.player_flush(-1, -1, -1, -1, -1, 30);
        Block(cube.Cube_ID.yellow, 7, 1);
        Do("attack", "wait 0.3");
        Assert.Empty(Blocks(cube.Cube_ID.yellow));
        // The asserted totals fit ten times the square of the group size: one yellow gives 10,
        // five blues add 250 for 260, and nine greens add 810 for 1070.
        Assert.Equal("10", Text("Game Panel/Score"));
        Assert.Equal("10", Pooled("Grade"));

        for (int i = 0; i < 5; i++)
        {
            Block(cube.Cube_ID.blue, i, 1);
        }
        // The blues at columns 0 to 4 lie to the player's left, so it turns left before attacking.
        // The 1.2-second wait covers the breaking and the reward.
        Do("stick -1", "stick 0", "attack", "wait 1.2");
        Assert.Empty(Blocks(cube.Cube_ID.blue));
        Assert.Equal("260", Text("Game Panel/Score"));
        Assert.Equal("GREAT", Pooled("Evaluate"));
        // A five-block group leaves exactly one prop on the field, along with the GREAT rating.
        Assert.Single(GameObject.FindGameObjectsWithTag("prop"));

        // Two M presses take life from 10 to 6, so the later check of 10 shows that the nine-block
        // group refilled it.
        Do("key M", "key M");
        for (int i = 0; i < 9; i++)
        {
            // i % 5 and 1 + i / 5 lay nine greens as a row of five at row 1 and four more at row 2
            // in columns 0 to 3, which makes one connected group.
            Block(cube.Cube_ID.green, i % 5, 1 + i / 5);
        }
        Do("attack", "wait 1.2");
        Assert.Empty(Blocks(cube.Cube_ID.green));
        Assert.Equal(10, player.life_time);
        Assert.Equal("1070", Text("Game Panel/Score"));
        // Contains rather than Equal, because earlier evaluate texts may still be on the field
        // beside PERFECT.
        Assert.Contains("PERFECT", Object.FindObjectsOfType<evaluate>().Select(e => e.GetComponent<TextMesh>().text));
    }

    [Fact]
    public void The_group_joins_same_colours_and_any_bomb_gold_or_iron_block()
    {
        Begin();
        Quiet();
        cube blue = Block(cube.Cube_ID.blue, 1, 1);
        cube bomb = Block(cube.Cube_ID.bomb, 1, 2);
        cube gold = Block(cube.Cube_ID.gold, 2, 1);
        cube green = Block(cube.Cube_ID.green, 3, 1);
        cube iron = Block(cube.Cube_ID.iron, 4, 1);
        Do("wait 0.1");
        // A 0.1 raycast upward from a block's own position hits that block, and blow starts its
        // list there. The asserted order therefore begins with the block hit.
        Assert.Equal(new[] { blue, bomb, gold }, player_arms.blow(Physics2D.Raycast(blue.transform.position, Vector2.up, 0.1f)));
        // Gold joins both the blue group and the green group, so gold and iron link different
        // colours. The bomb above the blue joins only the blue group.
        Assert.Equal(new[] { green, gold, iron }, player_arms.blow(Physics2D.Raycast(green.transform.position, Vector2.up, 0.1f)));
        Assert.Equal(14, player_arms.blow(Physics2D.Raycast(Blocks(cube.Cube_ID.red)[0].transform.position, Vector2.up, 0.1f)).Count);
    }

    [Fact]
    public void Role_three_punches_the_block_beside_it()
    {
        Begin(3);
        Quiet();
        cube beside = Block(cube.Cube_ID.blue, 4, 1);
        cube further = Block(cube.Cube_ID.blue, 2, 1);
        Do("stick -1", "stick 0", "attack");
        // One punch takes 1.4 from the adjacent blue at column 4. The blue at column 2 keeps 5,
        // because column 3 is empty and the two blocks are not one group.
        Assert.Equal(5 - 1.4f, beside.life_time, 3);
        Assert.Equal(5, further.life_time);
        Assert.Equal("blue", beside.GetComponent<SpriteRenderer>().sprite.name);

        // Below half its life a block cracks.
        Do("wait 0.3", "attack");
        // After the second punch life is 5 − 2.8 = 2.2, under half of 5, so the sprite switches to
        // its cracked form.
        Assert.Equal("blue_pohuai", beside.GetComponent<SpriteRenderer>().sprite.name);

        // A punched group's block that its own share brings to zero breaks, though the block hit lives on.
        cube near = Block(cube.Cube_ID.blue, 3, 1);
        // A blue at column 3 joins the blocks at 2 and 4 into one group of three.
        near.life_time = 0.5f;
        Do("wait 0.3", "attack", "wait 0.02");
        Assert.False(near);
        // The expected 5 − 2.8 − 1.4/1.5 ≈ 1.27 means this punch took about 0.93 from the block
        // hit, not the full 1.4.
        Assert.Equal(5 - 2.8f - 1.4f / 1.5f, beside.life_time, 3);
    }

    [Fact]
    public void Role_four_throws_a_spinning_rock_straight_ahead()
    {
        Begin(4);
        Quiet();
        Do("attack", "wait 0.1");
        GameObject rock = GameObject.FindWithTag("arms");
        float x = rock.transform.position.x;
        Do("wait 0.1");
        // One unit of x in 0.1 seconds is about 10 units per second to the right, the way the
        // player faces at the start; the tolerance is one decimal place.
        Assert.Equal(x + 1, rock.transform.position.x, 1);
        Assert.Equal(player.transform.position.y - 0.18f, rock.transform.position.y, 3);
        // A rotation away from identity shows that the rock spins as it flies.
        Assert.NotEqual(Quaternion.identity, rock.transform.rotation);
    }

    [Fact]
    public void Role_four_blinks_with_fading_afterimages()
    {
        Begin(4);
        Quiet();
        Do("skill", "wait 0.2");
        // During the blink the speed is 9, three times the normal 3, which returns within 0.5
        // seconds of the skill.
        Assert.Equal(9, player.move_speed);
        // A range, not an exact count, because the number of afterimages depends on frame timing;
        // the longer run after the second skill expects more.
        Assert.InRange(Object.FindObjectsOfType<player4_idol>().Length, 4, 6);
        Do("wait 0.3");
        Assert.Equal(3, player.move_speed);
        Do("wait 1.2");
        // Afterimages fade and remove themselves within 1.2 seconds.
        Assert.Empty(Object.FindObjectsOfType<player4_idol>());
        Do("skill", "wait 0.5");
        Assert.InRange(Object.FindObjectsOfType<player4_idol>().Length, 7, 10);
    }
}
