/*
 * Declares a controller whose empty constructor only runs the base class's parameterless
 * constructor.
 */
using UnityEngine;

public class GoodsTipsController : BaseController
{
    public GoodsTipsController()
    {

    }
}
