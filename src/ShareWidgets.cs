/*
 * Base for the share popups: Awake wires the exit button to close and the share button to the
 * virtual onClickShare, which subclasses fill in. Save encodes the texture as PNG, writes it under
 * the persistent data path and passes the path with num, title and message to the SDK handler.
 */
using UnityEngine;

public class ShareWidgets : BaseViewWidgets {
    protected override void Awake()
    {
        base.Awake();
        find<FUIButton>("Content/ExitBtn").OnClickCallback = onClickClose;
        find<FUIButton>("Content/ShareBtn").OnClickCallback = onClickShare;
    }

    protected virtual void Save(Texture2D tex,int num,string title,string message)
    {
        byte[] imgPath = GameUtils.TexShareWH(tex).EncodeToPNG();
        string directoryPath = Application.persistentDataPath + "/FackBookShare/";

        if (!System.IO.Directory.Exists(directoryPath))
            System.IO.Directory.CreateDirectory(directoryPath);

        // Each share overwrites the same file.
        directoryPath += "FacebookShare.png";
        System.IO.File.WriteAllBytes(directoryPath, imgPath);
        SDKHandler.inst.SendMsg("sharePlatform", num, title, message, directoryPath);
        Log.l(directoryPath);
    }

    protected virtual void onClickClose(GameObject go)
    {
        Close();
    }

    protected virtual void onClickShare(GameObject go)
    {
    }
}
