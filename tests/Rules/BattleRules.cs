// Rules of the battle system (src/BattleSystem) that a stage fight's result rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleSystem;
using UnityEngine;
using Xunit;
using Cmd = BattleSystem.BattleDef.BattleCmdDataItem;

namespace Rules
{
    /// <summary>
    /// Each test runs the shipped battle tables; results are checked against the numbers in the
    /// comments above the tests.
    /// </summary>
    public class BattleRules
    {
        // The shipped tables, pushed as MainGame.initConfig does.
        public BattleRules()
        {
            // Drops tables left by an earlier test instance, so only the files read below are
            // present.
            Config.Clear();
            var asm = typeof(Battle).Assembly;
            foreach (string f in Directory.GetFiles(Application.dataPath + "/Resources/BattleSystemConfig", "*.txt"))
            {
                string name = Path.GetFileNameWithoutExtension(f);
                Config.PushPreparseExcel(name, File.ReadAllText(f), asm.GetType("BattleSystem." + name) ?? asm.GetType(name) ?? typeof(GameConfigData));
            }
            // Runs once every table has been pushed.
            Battle.initSystem();
        }

        /// <summary>
        /// The message's second number is the seed: the hit test's RandomEx(11) relies on it to
        /// predict the spread.
        /// </summary>
        static BattleScene Scene(string msg)
        {
            var s = Battle.createBattleScene(BattleUtils.BattleDataStrToErlArr(msg));
            s.Init();
            return s;
        }

        /// <summary>
        /// Battle events pass a BattleEventArgs first; the values a test checks sit in its
        /// OtherArgs.
        /// </summary>
        static object[] Args(object[] a) => ((BattleEventArgs)a[0]).OtherArgs;

        /// <summary>
        /// Steps whole frames until a side is defeated (GameOverDefeatCamp leaves -1) or the time
        /// is reached; the 1e-6 stops rounding in the summed frame times from adding one extra
        /// frame.
        /// </summary>
        static void RunTo(BattleScene s, double seconds)
        {
            while (s.GameOverDefeatCamp == -1 && s.Time < seconds - 1e-6) s.Update(BattleScene.FRAME_TIME);
        }

        // Arlen (ATK 150) slashes Corvin (DEF 100, HP 1600): p = 150, p*p/(p+DEF) = 90, then x(95..105)%,
        // crit x1.5; a dodge does nothing. The +-5% draw is read from a twin of the seed.
        [Theory]
        [InlineData(0, 0)]
        [InlineData(1000, 0)]
        [InlineData(0, 1000)]
        public void A_hit_takes_the_formula_damage_with_spread_crit_and_dodge(int crit, int dodge)
        {
            // One hero h (role 101) against one wave holding e (role 103), seed 11.
            var s = Scene("[1001,11,[[h,101,1]],[[[e,103,1]]]]");
            BattleRole h = s.GetRoleByUid("h"), e = s.GetRoleByUid("e");
            h.Data.SetProp(BattleRoleDef.eRoleProp.CRIT, crit, null);
            e.Data.SetProp(BattleRoleDef.eRoleProp.DODGE, dodge, null);
            // The twin follows the scene's draws: one draw of 0..999 comes first, then the spread
            // draw of 0..10, giving 95..105%.
            var twin = new RandomEx(11);
            twin.Range(0, 1000);
            // E.g. draw 0: 90*95/100 = 85 (integer division); draw 10: 90*105/100 = 94; a crit of
            // 90 makes 135.
            long v = 90 * (95 + twin.Range(0, 11)) / 100;
            // Dodge is checked first, so a dodged crit also does 0.
            long expected = dodge > 0 ? 0 : crit > 0 ? v * 3 / 2 : v;

            h.Target = e;
            Assert.True(h.Skill.UseSkill(h.Skill.NormalSkill, true, false, null));
            Assert.Equal(1600 - expected, e.Data[BattleRoleDef.eRoleProp.HP]);
        }

        // Bulwark: DEF +50% for 8 s, then back. Poison: -2% of MaxHP (1600) each second for 6 s.
        [Theory]
        [InlineData("1", BattleRoleDef.eRoleProp.DEF, 150, 100)]
        [InlineData("3", BattleRoleDef.eRoleProp.HP, 1600 - 3 * 32, 1600 - 6 * 32)]
        public void A_buff_changes_its_prop_while_it_lasts(string buff, BattleRoleDef.eRoleProp prop, long during, long after)
        {
            var s = Scene("[0,7,[[h,103,1]]]");
            BattleRole h = s.GetRoleByUid("h");
            Assert.NotNull(h.Buff.AddBuff(buff, null));
            // At 3.5 s: DEF is 100*1.5 = 150, and poison has ticked 3 times at 2% of 1600 = 32.
            RunTo(s, 3.5);
            Assert.Equal(during, h.Data[prop]);
            // At 9 s both have ended: DEF is back to 100 after 8 s, and poison ticked 6 times,
            // 1600-192 = 1408.
            RunTo(s, 9);
            Assert.Equal(after, h.Data[prop]);
            // An ended buff is removed, not just left without effect.
            Assert.Empty(h.Buff.AllBuffs);
        }

        // The trace of wave ends that another wave follows (the wave, 1 a won company), the time-out notice and GameOver {defeated camp, stars}.
        [Theory]
        [InlineData("[1001,7,[[a,101,1],[b,102,1]]]", "wave0 1|over 1 3", 0)]
        [InlineData("[1002,7,[[a,101,1],[b,102,1],[c,103,1],[d,104,1]]]", "wave0 1|over 1 2", 1)]
        [InlineData("[1001,7,[[a,101,1]]]", "wave0 1|over 0 0", 1)]
        [InlineData("[1001,7,[[a,103,1],[b,105,1]]]", "wave0 1|timeout|over 0 0", 0)]
        public void The_fight_ends_when_a_side_is_wiped_out_or_the_time_is_up(string msg, string trace, int myDead)
        {
            var s = Scene(msg);
            var seen = new List<string>();
            // CompanyIndex is read when the event fires, so it names the wave that ended.
            s.AddEvent(BattleDef.eEvent.CompanyEnd, a => seen.Add("wave" + s.SceneScript.CompanyIndex + " " + Args(a)[0])); // 1: the company won
            s.AddEvent(BattleDef.eEvent.GameOverOnTimeShow, a => seen.Add("timeout"));
            s.AddEvent(BattleDef.eEvent.GameOver, a => seen.Add("over " + Args(a)[0] + " " + Args(a)[1]));
            RunTo(s, 200);
            Assert.Equal(trace, string.Join("|", seen));
            // Counts dead roles in the first group of my side's first entry.
            Assert.Equal(myDead, s.MyRoles[0][0].Count(d => d[BattleRoleDef.eRoleProp.HP] <= 0));
            // A timed-out fight ends on exactly 2700 frames.
            if (trace.Contains("timeout")) Assert.Equal(90 * 30, s.Frame);
        }

        const string Msg = "[1001,7,[[a,101,1],[b,102,1]]]";

        static string LogTo(BattleScene s, string name)
        {
            // The process id keeps parallel runs apart; the name keeps the three scenes' logs
            // apart.
            string file = Path.Combine(Path.GetTempPath(), "BattleRules" + System.Environment.ProcessId + name + ".txt");
            s.CreateDebugLogStream(file);
            return file;
        }

        [Fact]
        public void Commands_are_logged_in_the_upload_layout_and_a_replay_gives_the_same_result_and_md5()
        {
            var s = Battle.createBattleScene(BattleUtils.BattleDataStrToErlArr(Msg));
            string fileA = LogTo(s, "a");
            s.Init();
            // The player's super skill once Brisa's XP is full, then the auto button's command (BattleView).
            BattleRoleData b = s.GetRoleByUid("b").Data;
            while (b[BattleRoleDef.eRoleProp.XP] < b[BattleRoleDef.eRoleProp.XP_MAX]) s.Update(BattleScene.FRAME_TIME);
            // Sent on the first frame Brisa's XP is full, so it lands on a fixed frame the replay
            // can repeat.
            s.ExecuteCmd(new Cmd { RoleUid = "b", Args = "102003", CmdHead = BattleDef.eBattleCmdHead.Role, CmdBody = BattleDef.eBattleCmdBody.RoleUseSkill });
            Assert.Equal(0, b[BattleRoleDef.eRoleProp.XP]);
            RunTo(s, 12);
            s.ExecuteCmd(new Cmd { Args = "0,10", CmdHead = BattleDef.eBattleCmdHead.Trigger, CmdBody = BattleDef.eBattleCmdBody.AutoBattle });
            RunTo(s, 200);
            // E.g. frame 335 is written 0,0,1,79 (1*256+79), and frame 360 is 0,0,1,104.
            byte[] log = s.GetFormatExecuteCmd().getBytes();
            // Big-endian short count; per command int frame (335, 360), int head, int body, uid and args as short length + UTF-8.
            Assert.Equal(new byte[] { 0, 2, 0, 0, 1, 79, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, (byte)'b', 0, 6, (byte)'1', (byte)'0', (byte)'2', (byte)'0', (byte)'0', (byte)'3',
                0, 0, 1, 104, 0, 0, 0, 3, 0, 0, 0, 2, 0, 0, 0, 4, (byte)'0', (byte)',', (byte)'1', (byte)'0' }, log);

            // Replayed as BattleBackView does: the logged commands run on their frame before it is stepped.
            var r = Battle.createBattleScene(BattleUtils.BattleDataStrToErlArr(Msg));
            string fileB = LogTo(r, "b");
            var buf = new ErlByteArray(log).Value;
            var cmds = new Dictionary<int, Cmd>();
            for (int n = buf.readShort(), i = 0; i < n; i++)
            {
                int frame = buf.readInt();
                // Object initializer assignments run in written order, so head, body, uid and args
                // are read in the layout's order; commands on one frame would overwrite each other
                // in this dictionary.
                cmds[frame] = new Cmd { CmdHead = (BattleDef.eBattleCmdHead)buf.readInt(), CmdBody = (BattleDef.eBattleCmdBody)buf.readInt(), RoleUid = buf.readString(), Args = buf.readString() };
            }
            r.Init();
            while (r.GameOverDefeatCamp == -1)
            {
                // The command runs before the frame is stepped, as in the first scene, where
                // ExecuteCmd came between two Updates.
                if (cmds.TryGetValue(r.Frame, out Cmd c)) r.ExecuteCmd(c);
                r.Update(BattleScene.FRAME_TIME);
            }
            // Same logged bytes, same result and same debug log hash show the replay followed the
            // recorded fight.
            Assert.Equal(log, r.GetFormatExecuteCmd().getBytes());
            Assert.Equal((s.GameOverDefeatCamp, s.Stars, s.Frame), (r.GameOverDefeatCamp, r.Stars, r.Frame));
            Assert.Equal(FUtils.GetMD5(File.ReadAllText(fileA)), FUtils.GetMD5(File.ReadAllText(fileB)));

            // Without the commands the same message plays out otherwise.
            var plain = Battle.createBattleScene(BattleUtils.BattleDataStrToErlArr(Msg));
            string fileC = LogTo(plain, "c");
            RunTo(plain, 200);
            // With the command lines taken out, A still differs from C: the commands changed the
            // fight, not just the log.
            Assert.NotEqual(File.ReadLines(fileA).Where(l => !l.Contains(" cmd ")), File.ReadLines(fileC));
            foreach (string f in new[] { fileA, fileB, fileC }) File.Delete(f);
        }
    }
}
