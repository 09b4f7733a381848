/*
 * Shop panel whose close button, found under Content/close, switches the enclosing
 * RoleEquipCardView back to its HomeView child when clicked.
 */
using BattleSystem;
using UnityEngine;
using Lorbebex;

namespace RoleEquipCard
{
    public class ShopView : BaseViewWidgets
    {
        private FUIButton closeBtn;
        protected override void Awake()
        {
            base.Awake();
            closeBtn = find<FUIButton>("Content/close");
        }

        protected override void Start()
        {
            base.Start();
            // Set in Start because Unity runs Awake first, so closeBtn is already assigned here.
            closeBtn.OnClickCallback = new CallBack<GameObject>(ClickClose);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        void ClickClose(GameObject arg0)
        {
            BaseView.getView<RoleEquipCardView>().ChildView<HomeView>(null);
        }
    }
}
