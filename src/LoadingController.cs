/*
 * Opens LoadingView on the LoadingCommShow event and closes it on LoadingCommClose. On show it
 * reads a LoadingSrc and a LoadingType from the arguments before handing them to the base show.
 */
using UnityEngine;


    public class LoadingController : BaseController
    {


        public LoadingController() : base(typeof (LoadingView), eEventName.LoadingCommShow, eEventName.LoadingCommClose)
        {
        }



        protected override void onShow(params object[] args)
        {
            // With no arguments it logs an error and returns, so the view is not shown.
            if (args.Length == 0)
            {
                Log.error("参数错误");
                return;
            }
            LoadingSrc src = (LoadingSrc) args[0];
            LoadingType type = (LoadingType) args[1];
            switch (src)
            {
                default:
                    break;
            }
            base.onShow(args);
        }
    }
