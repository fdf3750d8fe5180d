// What the round tests share: a round of a chosen role, and a quiet field whose blocks they lay.
using System.Linq;
using UnityEngine;

public abstract class RoundPlay : Play
{
    protected game_controller round;
    protected player_move player;

    /// <summary>Buys the role, if it is not role 1, with coins from a paid store, and starts a round.</summary>
    protected void Begin(int role = 1)
    {
        if (role != 1)
        {
            scene.billing.set_paid();
            Do("tap buy_3", "wait 1.1");
        }
        Do("tap start_start", "wait 1", "tap Select_role_" + role, "yes", "tap Select_role_" + role, "tap Select_role_start", "wait 0.04");
        round = GameObject.Find("Game").GetComponent<game_controller>();
        player = GameObject.Find("player").GetComponent<player_move>();
    }

    /// <summary>Stops the spawns and lays a red opening row; the player stands on it at the given column.</summary>
    protected void Quiet(int column = 5)
    {
        round.CancelInvoke("Create_cube");
        foreach (GameObject block in GameObject.FindGameObjectsWithTag("cube"))
        {
            Object.Destroy(block);
        }
        Do("wait 0.02");
        for (int i = 0; i < 12; i++)
        {
            Block(cube.Cube_ID.red, i, 0);
        }
        Place(column, 1);
        Do("wait 0.6");
    }

    protected static float X(int column) => -5.885f + column * 1.07f;

    protected static float Y(int row) => -2.5f + row * 1.07f;

    protected void Place(int column, int row)
    {
        player.transform.position = new Vector3(X(column), Y(row) + 0.02f, 0);
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>Lays a block as the round does; a falling one starts as a trigger and tweens.</summary>
    protected cube Block(cube.Cube_ID id, int column, int row, bool falling = false)
    {
        float W(cube.Cube_ID kind) => id == kind ? 1 : 0;
        GameObject block = Object.Instantiate(round.Random_cube(W(cube.Cube_ID.red), W(cube.Cube_ID.green), W(cube.Cube_ID.blue),
            W(cube.Cube_ID.yellow), W(cube.Cube_ID.gold), W(cube.Cube_ID.artillery), W(cube.Cube_ID.bomb), W(cube.Cube_ID.iron)));
        block.transform.position = new Vector3(X(column), Y(row), 0);
        cube made = block.GetComponent<cube>();
        made.cube_flush(0.1f, 3, 5, 5);
        made.set_data_controller(scene.data);
        made.set_game_controller(round);
        made.set_object_pool(round.GetComponent<object_pool>());
        made.transform.parent = round.transform;
        made.is_normal = falling;
        return made;
    }

    protected static cube[] Blocks(cube.Cube_ID id) => GameObject.FindGameObjectsWithTag("cube")
        .Select(o => o.GetComponent<cube>()).Where(c => c.cube_ID == id).ToArray();

    /// <summary>The text of the first pooled grade or evaluate object on show.</summary>
    protected static string Pooled(string name) => GameObject.Find(name + "(Clone)").GetComponent<TextMesh>().text;
}
