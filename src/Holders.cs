/// <summary>Ids of the everyday activities the user info refresh updates (the ids of EverydayActId).</summary>
public static class Activitys
{
    public const int Blessing = (int)EverydayActId.Blessing;
    public const int Fondation = (int)EverydayActId.Foundation;
    public const int MonthCard = (int)EverydayActId.MonthCard;
}

/// <summary>Server time offsets STime takes: the main server's time has no offset.</summary>
public static class SERVERTYPE
{
    public const int MAINSERVER = 0;
}

/// <summary>Red-dot results of IIconTips.GetIconShowTips.</summary>
public class Prompt
{
    public enum TYPE
    {
        IS_VISIBLE_NO_TIPS = 0,
        IS_VISIBLE_HAS_TIPS = 1,
    }
}

/// <summary>Equipment quality steps, from white (1) up to orange+2, in the order the colour names follow.</summary>
public class GlobalEnum
{
    public enum QualityColor
    {
        White = 1,
        WhitePlus,
        Gree,
        GreenPlay,
        GreenPlus2,
        GreenPlus3,
        Blue,
        BluePlus1,
        BluePlus2,
        BluePlus3,
        BluePlus4,
        Purple,
        PurpleOne,
        PurpleTwo,
        PurpleThree,
        PurpleFour,
        PurpleFive,
        Orange,
        OrangePlus1,
        OrangePlus2,
    }
}

/// <summary>Where the hero coin / equipment info screens were opened from (sent along in their args).</summary>
public class HeroExpItem
{
    public enum eEnterViewType
    {
        StoleView = 1,
    }
}
