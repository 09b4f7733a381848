/*
 * Translates text through a remote translation API as a Unity coroutine. Go starts Translate on
 * the singleton registered in Awake, so the component must have woken before Go is called.
 * Translate posts a form with the text, an automatic source language, the target code from
 * LanguageBaiduKey, the app id, a random salt and an MD5 sign. It waits for the WWW request, then
 * calls back with the first translated string, or with an empty string on a request error or a
 * response without results.
 */
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiniJSON;
using UnityEngine;

public class Translater : MonoBehaviour
{
    private const string AppId = "YOUR_APP_ID";
    private const string AppSecret = "YOUR_APP_SECRET";
    private const string url = "https://fanyi-api.baidu.com/api/trans/vip/translate";

    public static Translater Inst;
    /// <summary>
    /// Only these four languages have codes; any other Lang.EType makes the lookup in Translate
    /// throw.
    /// </summary>
    public Dictionary<Lang.EType, string> LanguageBaiduKey = new Dictionary<Lang.EType, string>()
    {
        { Lang.EType.EN,"en"},
        { Lang.EType.zh,"zh"},
        { Lang.EType.TW,"cht"},
        { Lang.EType.Korean,"kor"},
    };

    private void Awake()
    {
        Inst = this;
    }

    public IEnumerator Translate(Lang.EType destLang, string txt, CallBack<string> call)
    {
        // With int bounds, Random.Range excludes the maximum, so salt runs from 0 to int.MaxValue
        // − 1. It enters the sign as decimal text.
        int salt = Random.Range(0, int.MaxValue);
        WWWForm form = new WWWForm();
        form.AddField("q", txt, Encoding.UTF8);
        form.AddField("from", "auto", Encoding.UTF8);
        form.AddField("to", LanguageBaiduKey[destLang], Encoding.UTF8);
        form.AddField("appid", AppId, Encoding.UTF8);
        form.AddField("salt", salt);
        // The sign is the MD5 hex of the app id, the raw text, the salt and the secret, joined in
        // that order. The salt must match the one sent in the form.
        form.AddField("sign", GetMD5(AppId + txt + salt + AppSecret), Encoding.UTF8);
        WWW w = new WWW(url, form);
        yield return w;
        if (w.error == null)
        {
            // Only the first trans_result entry is used. A response without that key reports
            // the response text and calls back with an empty string.
            var dic = Json.Decode(w.text) as Dictionary<string, object>;
            object transObj = null;
            var transResult = dic != null && dic.TryGetValue("trans_result", out transObj) ? transObj as List<object> : null;
            if (transResult != null && transResult.Count > 0)
            {
                var d = (Dictionary<string, object>)transResult[0];
                // Each result entry is a JSON object whose dst field holds the translated text.
                string result = d["dst"].ToString();
                call(result);
                yield break;
            }
            Log.error(w.text);
            call("");
            yield break;
        }
        // A failed request logs the error and still calls back with an empty string, so the caller
        // gets a reply.
        Log.error(w.error);
        call("");
    }

    public static void Go(Lang.EType destLang, string txt, CallBack<string> call)
    {
        Inst.StartCoroutine(Inst.Translate(destLang, txt, call));
    }

    static string GetMD5(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        return GetMD5(bytes);
    }
    static string GetMD5(byte[] bytes)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits (0x0a gives "0a"), so MD5's 16 bytes give
            // 32 characters.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
