// Rules of FUIScrollView row recycling (src/Framework/UI/Widgets/FUIScrollView.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Rules
{
    public class ScrollViewRules
    {
        /// <summary>
        /// inits and initData record each Init call's node slot and its second argument. updates
        /// records each UpdateItem's data index and the row object it refills.
        /// </summary>
        FUIScrollView view;
        UIScrollView sv;
        readonly List<int> inits = new List<int>();
        readonly List<object> initData = new List<object>();
        readonly List<KeyValuePair<int, GameObject>> updates = new List<KeyValuePair<int, GameObject>>();

        public ScrollViewRules()
        {
            Engine.Reset();
            GlobalEvent.remove();
            var go = new GameObject("list");
            var panel = go.AddComponent<UIPanel>();
            panel.SetRect(0, -300, 200, 300);
            sv = go.AddComponent<UIScrollView>();
            sv.movement = UIScrollView.Movement.Vertical;
            view = go.AddComponent<FUIScrollView>();
            view.nodeHeight = 100;
            // As the screens do: Init makes (and fills) the row node, UpdateItem refills a kept one.
            view.AddEvent(eFUIScrollViewEvent.Init, a =>
            {
                int i = (int)a[0];
                inits.Add(i);
                initData.Add(a.Length > 1 ? a[1] : null);
                // The handler itself must place a row object into nodeList at slot i and parent it
                // under the view.
                view.nodeList[i] = new GameObject("row");
                view.nodeList[i].transform.parent = view.transform;
            });
            view.AddEvent(eFUIScrollViewEvent.UpdateItem, a => updates.Add(new KeyValuePair<int, GameObject>((int)a[0], (GameObject)a[1])));
        }

        /// <summary>
        /// Runs frames after reLoad so the view can lay out and fire its Init or UpdateItem calls
        /// before the asserts.
        /// </summary>
        void Load(int count)
        {
            view.reLoad(count);
            Engine.RunFrames(10);
        }

        [Fact]
        public void ReLoad_makes_only_the_rows_the_panel_shows_plus_one()
        {
            Load(20);
            // 300 high panel, 100 high rows: 3 lines shown + 1.
            Assert.Equal(new[] { 0, 1, 2, 3 }, inits);
            Assert.Equal(4, view.nodeList.Count);
        }

        // Init handlers read args[1] as the data index the new row shows (HeroGuardChooseRoleFight.cs:144).
        [Fact]
        public void Init_names_the_node_and_the_data_index_it_shows_after_a_jump()
        {
            // The second argument starts the list at data index 6: slots still count from 0, while
            // the data indexes run 6 to 9.
            view.reLoad(20, 6);
            Engine.RunFrames(10);
            Assert.Equal(new[] { 0, 1, 2, 3 }, inits);
            Assert.Equal(new object[] { 6, 7, 8, 9 }, initData);
        }

        [Fact]
        public void Scrolling_rebinds_the_same_rows_to_later_data_indexes()
        {
            Load(20);
            var rows = view.nodeList.ToList();
            inits.Clear();
            sv.MoveRelative(new Vector3(0, 250, 0));
            Assert.Empty(inits);
            Assert.Equal(new[] { 2, 3, 4, 5 }, updates.Select(u => u.Key));
            Assert.Equal(rows, updates.Select(u => u.Value));
        }

        [Fact]
        public void Refresh_and_a_second_reLoad_refill_kept_rows_without_making_new_ones()
        {
            Load(20);
            inits.Clear();
            // Refresh refills all four kept rows with indexes 0 to 3 and makes no new rows.
            view.Refresh();
            Assert.Equal(new[] { 0, 1, 2, 3 }, updates.Select(u => u.Key));
            updates.Clear();
            // Two items need only two rows, so the other kept rows are dropped and nodeList ends
            // with 2.
            Load(2);
            Assert.Empty(inits);
            Assert.Equal(new[] { 0, 1 }, updates.Select(u => u.Key));
            Assert.Equal(2, view.nodeList.Count);
        }
    }
}
