/*
 * Keeps one BaseController per controller type in a static dictionary and is the entry point to
 * register, look up, show, remove and reset those modules. Lookups return null for unregistered
 * types. registerModule returns null when the type is already present, so regModuleAndShow looks
 * the module up first and registers it only when missing. Removal disposes the controller before
 * dropping it from the dictionary.
 */
using System;
using System.Collections.Generic;

public static class Facade
{
    static Dictionary<Type, BaseController> mModuleDic = new Dictionary<Type, BaseController>();

    public static void resetModule()
    {
        // The keys are copied into an array first because removeModule and registerModule change
        // the dictionary, which would break a foreach over it.
        Type[] keys = new Type[mModuleDic.Count];
        int index = 0;
        foreach (KeyValuePair<Type, BaseController> kv in mModuleDic)
        {
            keys[index] = kv.Key;
            index++;
        }
        BaseView.showViewDic.Clear();
        BaseView.showViewList.Clear();
        for (int i = 0; i < keys.Length; i++)
        {
            // Each module is disposed and replaced by a fresh instance of the same type, so the
            // set of registered types is kept.
            removeModule(keys[i]);
            registerModule(keys[i]);
        }
    }

    /// <summary>
    /// 获取模块Model
    /// </summary>
    public static TM getModuleModel<TC, TM>() where TC : BaseController, new() where TM : BaseModel, new()
    {
        BaseController mm = getModule<TC>();
        if (mm == null) return null;
        return mm.GetModel<TM>();
    }

    public static TV getModuleView<TC, TV>() where TC : BaseController, new() where TV : BaseView, new()
    {
        BaseController mm = getModule<TC>();
        if (mm == null) return null;
        return mm.GetView<TV>();
    }

    public static BaseController regModuleAndShowOne<T>(params object[] showViewArgs) where T : BaseController, new()
    {
        BaseController bc = regModuleAndShow(typeof(T), showViewArgs);
        // The flag is set after ShowView, whether the module was just registered or already
        // existed.
        bc.CloseViewRemoveModule = true;
        return bc;
    }

    public static BaseController regModuleAndShow<T>(params object[] showViewArgs) where T : BaseController, new()
    {
        return regModuleAndShow(typeof(T), showViewArgs);
    }

    public static BaseController regModuleAndShow(Type type, params object[] showViewArgs)
    {
        BaseController bc = getModule(type);
        if (bc == null) bc = registerModule(type);
        // The view is shown only when the controller has none yet, so repeated calls do not reopen
        // it and showViewArgs are ignored in that case.
        if (bc.GetView() == null) bc.ShowView(showViewArgs);
        return bc;
    }

    /// <summary>
    /// 注册模块
    /// </summary>
    public static T registerModule<T>() where T : BaseController, new()
    {
        return (T)registerModule(typeof(T));
    }

    /// <summary>
    /// 注册模块
    /// </summary>
    public static BaseController registerModule(Type type)
    {
        if (!mModuleDic.ContainsKey(type))
        {
            // The controller is created from the type's full name through Runtime.Instance, and
            // the type itself becomes the dictionary key.
            BaseController bc = Runtime.Instance<BaseController>(type.FullName);
            mModuleDic.Add(type, bc);
            return bc;
        }
        return null;
    }

    /// <summary>
    /// 获得模块
    /// </summary>
    public static T getModule<T>() where T : BaseController, new()
    {
        return (T)getModule(typeof(T));
    }

    /// <summary>
    /// 获得模块
    /// </summary>
    public static BaseController getModule(Type type)
    {
        BaseController module = null;
        mModuleDic.TryGetValue(type, out module);
        return module;
    }

    /// <summary>
    /// 移除模块
    /// </summary>
    public static void removeModule<T>() where T : BaseController
    {
        removeModule(typeof(T));
    }

    public static void removeModule(Type t)
    {
        BaseController bc = null;
        if (mModuleDic.TryGetValue(t, out bc))
        {
            bc.Dispose();
            mModuleDic.Remove(t);
        }
    }

    public static void clearModule()
    {
        // Views are cleared before the controllers are disposed, and afterwards no module is
        // registered.
        BaseView.Clear();
        foreach (KeyValuePair<Type, BaseController> kv in mModuleDic)
        {
            kv.Value.Dispose();
        }
        mModuleDic.Clear();
    }
}
