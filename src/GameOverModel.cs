/*
 * Holds result-screen state shared with GameOverController: a pending-result flag and the replay
 * result data.
 */
using Lorbebex;

public class GameOverModel : BaseModel {

    public static GameOverModel inst
    {
        get
        {
            return Facade.getModuleModel<GameOverController, GameOverModel>();
        }
    }

    //当前打开的结算界面
    public bool CallViewShow = false;
    //速报战斗全局结算ui信息
    public GameOverData m_overData = null;
}
