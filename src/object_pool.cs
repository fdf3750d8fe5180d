/*
 * Keeps three pools of reusable objects, each filled in Start with ten inactive copies of a
 * serialized prefab parented under this object. Callers get an object from a pool's *_start method
 * and activate it themselves. An entry counts as free while it is inactive in the hierarchy, and a
 * pool grows by one whenever every entry is in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class object_pool : MonoBehaviour
{
    /// 评价
    #region "evaluate"
    [SerializeField]
    GameObject _evaluate;
    List<GameObject> evaluate_pool;

    private void Start()
    {
        evaluate_pool = new List<GameObject>();
        evaluate_pool_init();
        grade_pool = new List<GameObject>();
        grade_pool_init();
        player4_idol_pool = new List<GameObject>();
        player4_idol_pool_init();
    }
    private void Update()
    {

    }

    private void create_evaluate()
    {
        GameObject obj = Instantiate(_evaluate);
        obj.transform.parent = transform;
        evaluate_pool.Add(obj);
        obj.SetActive(false);
    }
    private void evaluate_pool_init()
    {
        // The guard stops a repeated init from adding another batch once ten or more entries
        // exist.
        if (evaluate_pool.Count < 10)
        {
            for (int i = 0; i < 10; i++)
            {
                create_evaluate();
            }
        }
    }
    /// <summary>
    /// Returns the first inactive entry. If none is free, the last loop pass adds one copy and
    /// returns it at index i + 1, the new last slot: with ten active entries the pool grows to
    /// eleven. The returned object stays inactive, so calls made before the caller activates it
    /// return the same object. Null is returned only when the pool is empty.
    /// </summary>
    public GameObject evaluate_pool_start()
    {
        for (int i = 0; i < evaluate_pool.Count; i++)
        {
            if (evaluate_pool[i].activeInHierarchy == false)
            {
                return evaluate_pool[i];
            }
            else if (i == evaluate_pool.Count - 1)
            {
                create_evaluate();
                return evaluate_pool[i + 1];
            }
        }
        return null;
    }
    #endregion

    /// 分数
    #region
    [SerializeField]
    GameObject _grade;
    List<GameObject> grade_pool;
    private void create_grade()
    {
        GameObject obj = Instantiate(_grade);
        obj.transform.parent = transform;
        grade_pool.Add(obj);
        obj.SetActive(false);
    }
    private void grade_pool_init()
    {
        if (grade_pool.Count < 10)
        {
            for (int i = 0; i < 10; i++)
            {
                create_grade();
            }
        }
    }
    /// <summary>
    /// Same lookup and growth rule as evaluate_pool_start, over the grade pool.
    /// </summary>
    public GameObject grade_pool_start()
    {
        for (int i = 0; i < grade_pool.Count; i++)
        {
            if (grade_pool[i].activeInHierarchy == false)
            {
                return grade_pool[i];
            }
            else if (i == grade_pool.Count - 1)
            {
                create_grade();
                return grade_pool[i + 1];
            }
        }
        return null;
    }
    #endregion

    /// 4P偶像
    #region 
    [SerializeField]
    GameObject _player4_idol;
    List<GameObject> player4_idol_pool;
    private void create_idol()
    {
        GameObject obj = Instantiate(_player4_idol);
        obj.transform.parent = transform;
        player4_idol_pool.Add(obj);
        obj.SetActive(false);
    }
    private void player4_idol_pool_init()
    {
        if (player4_idol_pool.Count < 10)
        {
            for (int i = 0; i < 10; i++)
            {
                create_idol();
            }
        }
    }
    /// <summary>
    /// Same lookup and growth rule again, over the idol pool.
    /// </summary>
    public GameObject idol_pool_start()
    {
        for (int i = 0; i < player4_idol_pool.Count; i++)
        {
            if (player4_idol_pool[i].activeInHierarchy == false)
            {
                return player4_idol_pool[i];
            }
            else if (i == player4_idol_pool.Count - 1)
            {
                create_idol();
                return player4_idol_pool[i + 1];
            }
        }
        return null;
    }
    #endregion
}
