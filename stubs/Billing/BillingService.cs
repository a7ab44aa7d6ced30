// Stand-in for the billing service that adControl charges through. It answers unpaid: it calls
// CancelDoEgame(code) on the object named "Egame". Only a test's own call may set Paid, and then
// it calls DoEgame(code) instead.
using UnityEngine;

public static class BillingService
{
    static bool started;
    internal static bool Paid;

    public static void Init() { started = true; }

    public static void Pay(string productCode)
    {
        var egame = GameObject.Find("Egame");
        if (egame) egame.SendMessage(started && Paid ? "DoEgame" : "CancelDoEgame", productCode);
    }
}
