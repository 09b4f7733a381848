/*
 * Abstract node whose own availability comes from a subclass check; setDate stores an id and loads
 * the next layer through getNext, after which isCanSysthesis reports whether this node or any
 * direct child passes that check.
 */
using System.Collections.Generic;

public abstract class ASsynthesis :ISynthesis
{

    public bool IsCanSysnesis
    {
        get
        {
            return getThisModelSyn();
        }
    }
    private List<ASsynthesis> nextSsyntheseis;
    public List<ASsynthesis> NextSsyntheseis
    {
        get
        {
            return nextSsyntheseis;
        }
    }
    private string id;

    public string Id
    {
        get
        {
            return id;
        }
    }

    public  abstract bool getThisModelSyn();

    /// <summary>
    /// 获取下一层的合成或生产
    /// </summary>
    /// <param name="id">id</param>
    public abstract List<ASsynthesis> getNext(string id);

    /// <summary>
    /// Looks one layer deep only, not at grandchildren; a null next list gives false.
    /// </summary>
    public bool isCanSysthesis()
    {

        if (IsCanSysnesis)
            return true;
        else
        {
            if (NextSsyntheseis != null)
            {
                foreach (ASsynthesis item in NextSsyntheseis)
                {
                    if (item.IsCanSysnesis)
                        return true;
                }
            }

            return false;
        }

    }

   /// <summary>
   /// Call before isCanSysthesis, or the next layer stays null.
   /// </summary>
   public void setDate(string iid)
    {
        this.id = iid;
        this.nextSsyntheseis = getNext(this.id);
    }
}
