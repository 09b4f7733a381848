/*
 * Popup showing one card's icon, level, stars, usable roles, fight value, stat bonuses and skill,
 * with up to two action buttons. InitData fills everything from the CardData; the caller decides
 * the button labels, and that also decides how many buttons show. Clicking a button raises a Click
 * event carrying this view and the button's index, then closes the popup, so the opener must
 * listen to that event to act.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoleEquipCard
{
    public class CardDetailView : BaseViewWidgets
    {
        public FUIButton UI_Close;
        public FUITexture UI_Icon;
        public FUITexture UI_Border;
        public FUILabel UI_Name;
        public Transform UI_Stars;
        public FUILabel UI_Lv, UI_Lv2;
        public FUILabel UI_CanUseRoles;
        public FUILabel UI_FightValue;
        public FUILabel UI_Props;
        public FUILabel UI_Skill;
        public FUIButton[] UI_Btns;
        public object Args;
        /// <summary>
        /// Kept so that listeners to the Click event can read the shown card.
        /// </summary>
        public CardData Data;

        protected override void Awake()
        {
            base.Awake();
            M_mask = transform.Find("Mask").gameObject;
            UI_Icon = find<FUITexture>("Icon/Tex");
            UI_Border = find<FUITexture>("Icon/Border");
            UI_Name = find<FUILabel>("Name");
            UI_Stars = find<Transform>("Stars");
            UI_Lv = find<FUILabel>("Lv");
            UI_Lv2 = find<FUILabel>("Icon/Lv");
            UI_CanUseRoles = find<FUILabel>("CanUseRoles");
            UI_FightValue = find<FUILabel>("FightValue");
            UI_Props = find<FUILabel>("Props");
            UI_Skill = find<FUILabel>("Skill");
            UI_Btns = new FUIButton[] { find<FUIButton>("Btns/0" ), find<FUIButton>("Btns/1") };
            UI_Close = find<FUIButton>("Close");
        }

        protected override void OnShow()
        {
            base.OnShow();
            UI_Close.OnClickCallbackSimple = Close;
            UI_Btns[0].OnClickCallback = OnClickBtn;
            UI_Btns[1].OnClickCallback = OnClickBtn;
        }
        /// <summary>
        /// Button labels are matched to UI_Btns by position; buttons beyond the label count are
        /// hidden.
        /// </summary>
        public void InitData(CardData data, params string[] btns)
        {
            Data = data;
            UI_Name.text = data.DB.Name;
            UI_Icon.load(data.DB.Icon);
            UI_Border.load("RoleEquipCard/CardBorder/" + data.DB.Quality);
            UI_Lv.text = UI_Lv2.text = data.Lv.ToString();
            // Role names are joined with a full-width comma.
            UI_CanUseRoles.text = string.Join("，", data.DB.CanUseRoleStr);
            UI_FightValue.text = data.FightValue.ToString();
            string str = "";
            int index = 0;

            // 修改战斗力标签合并标签 HurtAdd
            Dictionary<string, string[]> newProp = new Dictionary<string, string[]>(data.DB.PropsUp);
            string[] pHurt = null;
            string[] mHurt = null;
            // The physical and magic entries are merged into one line only when both exist and
            // their values at the current star are equal; the physical array is kept for the
            // merged key. Star is used as a 1-based index into each value array.
            if (data.DB.PropsUp.TryGetValue("PHurtAdd", out pHurt) && data.DB.PropsUp.TryGetValue("MHurtAdd", out mHurt))
            {
                if (pHurt[data.Star - 1].Equals(mHurt[data.Star - 1]))
                {
                    newProp.Remove("PHurtAdd");
                    newProp.Remove("MHurtAdd");
                    newProp.Add("HurtAdd", pHurt);
                }
            }

            // 修改战斗力标签合并标签 BeHurtAttackAdd
            pHurt = null;
            mHurt = null;
            if (data.DB.PropsUp.TryGetValue("BePHurtAttackAdd", out pHurt) && data.DB.PropsUp.TryGetValue("BeMHurtAttackAdd", out mHurt))
            {
                if (pHurt[data.Star - 1].Equals(mHurt[data.Star - 1]))
                {
                    newProp.Remove("BePHurtAttackAdd");
                    newProp.Remove("BeMHurtAttackAdd");
                    newProp.Add("BeHurtAttackAdd", pHurt);
                }
            }
            
            foreach (var key in newProp)
            {
                // Attack strength stats are left out of the list.
                if (key.Key == "PAttackStrength" || key.Key == "MAttackStrength")
                {
                    continue;
                }
                string tempStl = "";
                // These stats are shown as percentages: the stored value times level, divided by
                // 100 and rounded to 2 places. For example, 150 at level 3 gives 4.5%.
                if (key.Key == "BeHurtAttackAdd" || key.Key == "CritHurt" || key.Key == "HurtAdd" || key.Key == "DodgeMax" || key.Key == "DamageBack" || key.Key == "ResistCritHurt" || key.Key == "BlockMax" || key.Key == "HitMax" || key.Key == "IgnoreArmor" || key.Key == "Shunt")
                {
                    double tempValue = key.Value[data.Star - 1].ToInt() * data.Lv / 100.0f;
                    tempStl = FMath.Round(tempValue, 2) + "%";
                }
                else
                {
                    // Other stats are shown as the flat value times level; for example, 20 at
                    // level 5 gives 100.
                    tempStl = (key.Value[data.Star - 1].ToInt() * data.Lv).ToString();
                }
                
                // Entries are laid out two per line: an odd index ends the line, and an even index
                // adds a spacer before its partner.
                str += Lang.get(key.Key) + "：" + "[ffd556]+" + tempStl + "[-]" + (index % 2 == 1 ? "\n" : "         ");
                index++;
            }

            // Drops the final character, which is either the trailing newline or one of the
            // spacer's spaces.
            UI_Props.text = str.Substring(0, str.Length - 1);
            UI_Skill.text = data.SkillDesc;
            UI_Skill.gameObject.SendMessage("OnAnchor");
            var star = UI_Stars.GetChild(0).gameObject;
            // The first star child already exists, so the loop adds Star - 1 clones.
            index = 1;
            for (; index < data.Star; index++)
            {
                GameUtils.AddChild(star, UI_Stars);
            }
            UI_Stars.GetComponent<UIGrid>().Reposition();
            index = 0;
            for (; index < UI_Btns.Length; index++)
            {
                if (btns.Length > index)
                {
                    UI_Btns[index].gameObject.SetActive(true);
                    UI_Btns[index].UI_Label.text = btns[index];
                }
                else UI_Btns[index].gameObject.SetActive(false);
            }
            // The button grid is laid out again so the visible buttons are arranged after the
            // hidden ones drop out.
            UI_Btns[0].transform.parent.GetComponent<UIGrid>().Reposition();
        }

        void OnClickBtn(GameObject go)
        {
            // The button's name is parsed as its index, which is the order of the labels passed to
            // InitData.
            DispatchEvent(eEventName.Click, this, go.name.ToInt());
            Close();
        }
        public void CloseView()
        {
            Close();
        }
    }
}
