using UnityEngine;
using UnityEngine.Events;

public class SmallTipsView : BaseView  {

    public ViewInfoWidgets UI_ItemTemplate;
    public Transform UI_ItemContainer;


    protected override void Awake()
    {
        base.Awake();
        UI_ItemContainer = ViewInfo.UI_AnimContent.transform;
        UI_ItemTemplate = transform.Find("Item").GetComponent<ViewInfoWidgets>();
        UI_ItemTemplate.gameObject.SetActive(false);
    }

    protected override void OnShow()
    {
       
        base.OnShow();
        
        ShowTips(ShowArgs);
    }

    SmallTipsItem getItem()
    {
        SmallTipsItem item = GetWidgets<SmallTipsItem>(UI_ItemTemplate.transform);
        Utils.setParent(item.transform, UI_ItemContainer, true);
        item.gameObject.SetActive(true);
        return item;
    }
    public string mLastStr = "";

    // args: string info  | string , vector3 position | string , vector3 position, speed | content, position, speed, color
    public void ShowTips(object[] args)
    {
        string content = (string)args[0];

        // Once any message has been shown, only the five-argument form gets through; shorter forms
        // are dropped until mLastStr is cleared.
        if (!mLastStr.Equals("") && args.Length != 5)
            return;

        // Blank or whitespace-only text is ignored, and so is a repeat of the last message, so the
        // same tip never stacks twice in a row.
        if( !string.IsNullOrEmpty(content.Trim()) && !mLastStr.Equals(content))
        {
            if (args.Length == 1 || args.Length == 5)
            {
                // One argument floats at speed 2; five arguments use speed 1, both centred at the
                // origin.
                float speed = args.Length == 1 ? 2f : 1;
                getItem().Init(this, content, Vector3.zero, speed);
            }
            else if (args.Length==2)
            {
                  getItem().Init(this, content, (Vector3)args[1],2 );
            }else if(args.Length==3)
            {
                // The third argument goes through ToString and StrToInt, so a float speed such as
                // 1.5 loses its fraction.
                getItem().Init(this, content, (Vector3)args[1], Utils.StrToInt( args[2].ToString()));
            }
            else if (args.Length == 4)
            {
                getItem().Init(this, content, (Vector3)args[1], Utils.StrToInt(args[2].ToString()), (Color)args[3]);
            }
            mLastStr = content;
        }
        

    }
 


   
}
