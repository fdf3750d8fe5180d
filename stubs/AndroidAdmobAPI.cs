// Stand-in for the Android billing bridge: there is no store here, so every purchase answers
// unpaid and no coins come. Only a test's own call to set_paid plays a store that has taken the
// payment; the bridge then calls GetMoney on "game_controller", as the Android side would.
using UnityEngine;

public class AndroidAdmobAPI : MonoBehaviour
{
    private bool _paid;

    /// <summary>For tests only: the store answers paid from now on.</summary>
    public void set_paid() => _paid = true;

    public void PayMoney(string id)
    {
        Debug.Log("Billing: purchase of " + id + " requested");
        if (!_paid)
        {
            Debug.Log("Billing: " + id + " not paid");
            return;
        }
        int gold = id == "101" ? 500 : id == "102" ? 1000 : id == "103" ? 3000 : 0;
        GameObject.Find("game_controller").SendMessage("GetMoney", gold);
    }
}
