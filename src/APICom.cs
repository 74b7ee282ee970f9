using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// Talks to the game server: registers the player, the timed gift, map and character events and
/// in-app purchases. Every call is a POST whose answer comes back in a coroutine.
/// </summary>
public class APICom : MonoBehaviour
{
    public static APICom instance;

    public enum Status { Inactive, Connecting, Connected, Disconnected }

    public Status status;
    public Status storeStatus;
    public string storeID;
    public string referalLink;
    // Base address of the game server, e.g. "http://127.0.0.1:8080/"; set by the scene.
    public string server = "";
    // After a failed request the status stays Disconnected this long, then goes back to Inactive
    // so the banners may register again.
    public float retryDelay = 5f;
    string playerID;

    void Awake()
    {
        instance = this;
        playerID = PlayerPrefs.GetString("playerid", "");
    }

    public void RegisterServer()
    {
        if (status == Status.Connecting)
            return;
        if (status != Status.Connected)
            status = Status.Connecting;
        Send("register", (JSONNode reply) =>
        {
            playerID = reply["id"].Value;
            PlayerPrefs.SetString("playerid", playerID);
            referalLink = reply["link"].Value;
            GameController.instance.servertime = reply["servertime"].AsDouble;
            GameController.instance.nextreward = reply["nextreward"].AsDouble;
            status = Status.Connected;
        }, "storeid", storeID);
    }

    public void GetGift(int coins)
    {
        Send("gift", (JSONNode reply) =>
        {
            GameController.instance.servertime = reply["servertime"].AsDouble;
            GameController.instance.nextreward = reply["nextreward"].AsDouble;
        }, "coins", coins.ToString());
    }

    public void UnlockMap(string name) { Send("map", null, "event", "unlock", "name", name); }
    public void PurchaseMap(string name) { Send("map", null, "event", "purchase", "name", name); }
    public void EarnChar(string name) { Send("char", null, "event", "earn", "name", name); }
    public void SelectChar(string name) { Send("char", null, "event", "select", "name", name); }
    public void PurchaseChar(string name) { Send("char", null, "event", "purchase", "name", name); }

    public void SendIAP(string productId, string token, string transactionId)
    {
        Send("iap", (JSONNode reply) =>
        {
            // The server decides what was paid; an unpaid purchase answers zero of both.
            if (reply["creward"].AsInt > 0)
                GameController.instance.monedas += reply["creward"].AsInt;
            if (reply["dreward"].AsInt > 0)
                GameController.instance.diamantes += reply["dreward"].AsInt;
            GameController.instance.ApplyPurchase(reply);
        }, "product", productId, "token", token, "transaction", transactionId);
    }

    // Posts the player id and the given name/value pairs; onReply gets the parsed answer.
    void Send(string path, System.Action<JSONNode> onReply, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["id"] = playerID;
        for (int i = 0; i + 1 < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1] ?? "";
        StartCoroutine(Co_Send(server.TrimEnd('/') + "/" + path, form, onReply));
    }

    IEnumerator Co_Send(string url, Dictionary<string, string> form, System.Action<JSONNode> onReply)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("APICom " + url + ": " + www.error);
                status = Status.Disconnected;
                Invoke("Retry", retryDelay);
            }
            else if (onReply != null)
            {
                onReply(JSON.Parse(www.downloadHandler.text));
            }
        }
    }

    void Retry()
    {
        if (status == Status.Disconnected)
            status = Status.Inactive;
    }
}
