/// <summary>Base of the arrows and balloons of an archery round; DesctroyThis takes the object out of play.</summary>
public class ArcheryObj
{
    public virtual void DesctroyThis()
    {
    }
}
