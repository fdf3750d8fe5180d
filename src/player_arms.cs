/*
 * Moves a player projectile in one of two modes and, when it hits a colour or gold block, spreads
 * damage over every block connected to it. The connected group comes from a recursive four-way
 * raycast search, with the hit block at index 0. Damage, score, rating display and rewards all
 * depend on the group size. The projectile removes itself with SetActive(false), not Destroy. The
 * set_* methods must be called before it hits anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class player_arms : MonoBehaviour
{
    [SerializeField] private GameObject _spark;
    private object_pool _object_pool;
    private data_controller _data_controller;
    private player_move _player_move;
    /// <summary>
    /// speed is the travel rate in units per second, halved in Throw mode; power is the life_time
    /// taken from a single block, or shared across a group.
    /// </summary>
    public float speed;
    public float power;
    public arms_mode Arms_mode;
    public enum arms_mode
    {
        Ballistic,
        Throw
    }

    public void set_data_controller(data_controller data)
    {
        _data_controller = data;
    }
    public void set_object_pool(object_pool _pool)
    {
        _object_pool = _pool;
    }
    public void set_player_move(player_move _player)
    {
        _player_move = _player;
    }

    void Start()
    {
    }

    void Update()
    {
        arms_move();
    }

    //移动
    private void arms_move()
    {
        if (Arms_mode == arms_mode.Throw)
        {
            // Throw spins at 1500 degrees per second and moves in world space, so the spin does
            // not steer it; rotation.y picks right or left.
            transform.localRotation *= Quaternion.Euler(0,0,1500*Time.deltaTime);
            if (gameObject.transform.rotation.y == 0)
            {
                transform.Translate(Vector3.right * speed/2 * Time.deltaTime, Space.World);
            }
            else
            {
                transform.Translate(Vector3.left * speed/2 * Time.deltaTime, Space.World);
            }

        }
        else if ( Arms_mode == arms_mode.Ballistic )
        {
            // Ballistic moves along its own right axis, so its direction comes from the rotation
            // it was given.
            transform.Translate(Vector3.right * speed * Time.deltaTime, Space.Self);
        }
    }

    //根据不同模式选择死亡和攻击
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //死亡
        if ( collision.gameObject.layer == 12 )
        {
            gameObject.SetActive(false);
        }
        //攻击
        else if ( collision.gameObject.layer == 8 || collision.gameObject.layer == 11 )
        {
            // Any hit on layer 8 or 11 ends the projectile at the Die() below, even when the
            // object is not a block or is not a colour or gold block.
            cube _cube = collision.GetComponent<cube>();
            if (_cube != null)
            {
                if (_cube.cube_ID == cube.Cube_ID.blue || _cube.cube_ID == cube.Cube_ID.green ||_cube.cube_ID == cube.Cube_ID.red || _cube.cube_ID == cube.Cube_ID.yellow|| _cube.cube_ID == cube.Cube_ID.gold)
                {
                    List<cube> cubes = blow(collision);
                    cube _cube_center = cubes[0];
                    if (cubes.Count == 1)
                    {
                        // A lone block takes full power. Score(100, 1) = 100 * 1 * 0.1 = 10 points
                        // when it breaks.
                        _cube_center.life_time -= power;
                        if (_cube_center.life_time <= 0)
                        {
                            _data_controller.add_score((int)Score(100, cubes.Count), false, false);
                            _cube.score_show((int)Score(100, cubes.Count));
                        }
                        // Score is shown before attacked(), because attacked() may destroy the
                        // block.
                        _cube_center.attacked();
                    }
                    else if (cubes.Count > 1)
                    {
                        for (int i = 0; i < cubes.Count; i++)
                        {
                            if (i == 0)
                            {
                                // In a group each block takes power / (count / 2), which is 2 *
                                // power / count. Example: power 2 and count 4 give 1 each.
                                _cube_center.life_time -= power / ((float)cubes.Count / 2);
                                continue;
                            }

                            cube _cube_near = cubes[i];
                            // When the centre block is broken, every neighbour is set to zero and
                            // breaks with it, whatever life it had left.
                            if (_cube_center.life_time <= 0)
                            {
                                _cube_near.life_time = 0;
                                _cube_near.attacked();
                            }
                            else
                            {
                                _cube_near.life_time -= power / ((float)cubes.Count / 2);
                                if (_cube_near.life_time <= 0)
                                {
                                    // A neighbour brought to zero by its own damage breaks here,
                                    // even though the centre lives on.
                                    _cube_near.attacked();
                                    continue;
                                }
                                _cube_near.attacked();
                            }
                        }

                        if (_cube_center.life_time <= 0)
                        {
                            // Score grows with the square of the group size: count 5 gives 100 * 5
                            // * 0.5 = 250, and count 9 gives 810.
                            int _score = (int)Score(100, cubes.Count);
                            _data_controller.add_score(_score, false, true);
                            _cube.score_show(_score);

                            GameObject.Find("player").GetComponent<player_move>().Evaluate_show(cubes.Count);                           
                            // A group of 9 or more restores health, and a group of 5 to 8 creates
                            // a prop; smaller groups get only score.
                            if (cubes.Count >= 9)
                            {
                                _player_move.send_AddBlood();
                            }
                            else if (cubes.Count >= 5)
                            {
                                GameObject.Find("Game").GetComponent<game_controller>().Create_prop();
                            }
                        }

                        // The centre block is handled last, after score and rewards, because
                        // attacked() may destroy it.
                        _cube_center.attacked();
                    }
                }
            }
            Die();
        }
    }

    //连续攻击
    private static cube blow_up(cube _cube)
    {
        // Looks 0.536 above the block's centre for another block within 0.1; the other three
        // directions work the same way.
        RaycastHit2D _cube_up = Physics2D.Raycast(new Vector2(_cube.transform.position.x, _cube.transform.position.y + 0.536f), Vector2.up, 0.1f);

        if (_cube_up)
        {
            if (_cube_up.transform.GetComponent<cube>())
            {
                cube sameCube = _cube_up.transform.GetComponent<cube>();
                // A neighbour joins if it has the same ID, or if it is a bomb, gold or iron block
                // of any ID; the search then goes on from that neighbour using its own ID.
                if (_cube.cube_ID == sameCube.cube_ID || sameCube.cube_ID == cube.Cube_ID.bomb || sameCube.cube_ID == cube.Cube_ID.gold || sameCube.cube_ID == cube.Cube_ID.iron)
                {
                    return sameCube;
                }
            }
        }
        return null;
    }
    private static cube blow_down(cube _cube)
    {
        RaycastHit2D _cube_down = Physics2D.Raycast(new Vector2(_cube.transform.position.x, _cube.transform.position.y - 0.536f), Vector2.down, 0.1f);

        if (_cube_down)
        {
            if (_cube_down.transform.GetComponent<cube>())
            {
                cube sameCube = _cube_down.transform.GetComponent<cube>();
                if (_cube.cube_ID == sameCube.cube_ID || sameCube.cube_ID == cube.Cube_ID.bomb || sameCube.cube_ID == cube.Cube_ID.gold || sameCube.cube_ID == cube.Cube_ID.iron)
                {
                    return sameCube;
                }
            }
        }
        return null;
    }
    private static cube blow_left(cube _cube)
    {
        RaycastHit2D _cube_left = Physics2D.Raycast(new Vector2(_cube.transform.position.x - 0.536f, _cube.transform.position.y), Vector2.left, 0.1f);

        if (_cube_left)
        {
            if (_cube_left.transform.GetComponent<cube>())
            {
                cube sameCube = _cube_left.transform.GetComponent<cube>();
                if (_cube.cube_ID == sameCube.cube_ID || sameCube.cube_ID == cube.Cube_ID.bomb || sameCube.cube_ID == cube.Cube_ID.gold || sameCube.cube_ID == cube.Cube_ID.iron)
                {
                    return sameCube;
                }
            }
        }
        return null;
    }
    private static cube blow_right(cube _cube)
    {
        RaycastHit2D _cube_right = Physics2D.Raycast(new Vector2(_cube.transform.position.x + 0.536f, _cube.transform.position.y), Vector2.right, 0.1f);

        if (_cube_right)
        {
            if (_cube_right.transform.GetComponent<cube>())
            {
                cube sameCube = _cube_right.transform.GetComponent<cube>();
                if (_cube.cube_ID == sameCube.cube_ID || sameCube.cube_ID == cube.Cube_ID.bomb || sameCube.cube_ID == cube.Cube_ID.gold || sameCube.cube_ID == cube.Cube_ID.iron)
                {
                    return sameCube;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Depth-first search: the Contains check stops revisits, so each block appears once and the
    /// search always ends.
    /// </summary>
    private static List<cube> blow(cube _cube, List<cube> cubes)
    {
        cube sameCube_up = blow_up(_cube);
        cube sameCube_down = blow_down(_cube);
        cube sameCube_left = blow_left(_cube);
        cube sameCube_right = blow_right(_cube);

        if (sameCube_up && !cubes.Contains(sameCube_up))
        {
            cubes.Add(sameCube_up);
            blow(sameCube_up, cubes);
        }
        if (sameCube_down && !cubes.Contains(sameCube_down))
        {
            cubes.Add(sameCube_down);
            blow(sameCube_down, cubes);
        }
        if (sameCube_left && !cubes.Contains(sameCube_left))
        {
            cubes.Add(sameCube_left);
            blow(sameCube_left, cubes);
        }
        if (sameCube_right && !cubes.Contains(sameCube_right))
        {
            cubes.Add(sameCube_right);
            blow(sameCube_right, cubes);
        }

        return cubes;
    }
    private static List<cube> blow(Collider2D collision)
    {
        List<cube> cubes = new List<cube>();
        // Returns an empty list when the collider has no cube; otherwise the hit block is
        // cubes[0].
        if (collision.GetComponent<cube>() != null)
        {           
            cube _cube = collision.GetComponent<cube>();
            cubes.Add(_cube);
            blow(_cube, cubes);
        }
        return cubes;
    }
    /// <summary>
    /// Entry point for a raycast hit, which resolves the hit object's collider and searches from
    /// it.
    /// </summary>
    public static List<cube> blow(RaycastHit2D ray)
    {
        return blow(ray.transform.GetComponent<Collider2D>());
    }

    //死亡
    public void Die()
    {
        GameObject _spark_0 = Instantiate(_spark);
        _spark_0.GetComponent<spark>().not_die();
        // The spark appears 0.25 ahead in the direction of travel that rotation.y indicates.
        if (gameObject.transform.rotation.y == 0)
        {
            _spark_0.transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
        }
        else
        {
            _spark_0.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
        }
        
        gameObject.SetActive(false);
    }

    private float Score(float Base, float count)
    {
        // Base * count * count / 10; both arguments are floats, so a single block scores 10, not
        // 0.
        return Base * count * (count / 10);
    }
}
