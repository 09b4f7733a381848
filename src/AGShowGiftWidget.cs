/*
 * Plays the gift-opening step before the rewards appear. InitData stores the count, bless text and
 * awards. A system gift waits on its shaking effect for a tap, while army and buddy gifts open
 * immediately. GetAwards locks the UI and shows the open effect with a sound. After 1.5 seconds it
 * unlocks, asks the parent AnniversaryGiftView to show the common award widget and closes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;

    public class AGShowGiftWidget:BaseViewWidgets
    {
        #region UIDef

        public FUIButton bGift;
        public Transform bOpenEffect;
        public Transform bShakeEffect;

        public FUITexture tGift;

        public FUILabel lHint;

        #endregion

		#region Logic

        public GiftType ShowType;
        public int num;
        public string bless;
        public List<AwardData> awards;

        protected override void Awake()
        {
            base.Awake();
            bGift = find<FUIButton>(transform, "GiftBtn");
            bOpenEffect = transform.Find("GiftOpen");
            bShakeEffect = transform.Find("KaiQiang");
            tGift = find<FUITexture>(transform, "Gift");
            lHint = find<FUILabel>(transform, "Hint");
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Uses the effect, button and label references found in Awake. The stored fields are read
        /// later by the delayed callback in GetAwards.
        /// </summary>
        public void InitData(GiftType type,int num,string bless,List<AwardData> awards)
        {
            ShowType = type;
            this.num = num;
            this.bless = bless;
            this.awards = awards;
            switch (ShowType)
            {
                // Only system gifts wait for a click on the gift button, with the shake effect
                // shown as a cue.
                case GiftType.SystemGift:
                    bShakeEffect.gameObject.SetActive(true);
                    bGift.OnClickCallback = GetAwards;
                    break;
                // Army and buddy gifts hide the hint and open at once. GetAwards ignores its
                // argument, so passing null is enough.
                case GiftType.ArmyGift:
                    lHint.gameObject.SetActive(false);
                    GetAwards(null);
                    break;
                case GiftType.BuddyGift:
                    lHint.gameObject.SetActive(false);
                    GetAwards(null);
                    break;
            }
        }

        public void GetAwards(GameObject args)
        {
            // The UI stays locked until the delayed callback below releases it, which blocks
            // repeated taps while the effect plays.
            LockUI(transform.gameObject,true,"YGShowGiftWidget click",2f);
            bOpenEffect.gameObject.SetActive(true);
            bShakeEffect.gameObject.SetActive(false);
            Log.l("打开红包音效");
            Audio.PlaySound("EffectUI/common_get_box", Def.AudioSoundType.UI.GetHashCode());


            DelayRun(1.5f, () =>
            {
                LockUI(transform.gameObject, false, "", 0);
                // The final flag is false only for system gifts and true for army and buddy gifts.
                if (ShowType == GiftType.SystemGift)
                    (ParentView as AnniversaryGiftView).ShowCommonAwardWidget(num, bless, awards, false);
                else
                    (ParentView as AnniversaryGiftView).ShowCommonAwardWidget(num, bless, awards, true);

                Close();
            });

            
        }
		#endregion
    }
