/*
 * Passes QuestionView and the QuestionViewShow and QuestionViewClose events to the base controller
 * and sets QuestionModel as its model.
 */
using UnityEngine;

/// <summary>
/// 答题
/// </summary>
public class QuestionController : BaseController
{
    public QuestionController()
        :base(typeof(QuestionView),
              eEventName.QuestionViewShow,
              eEventName.QuestionViewClose)
    {
        SetModel<QuestionModel>();
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
}
