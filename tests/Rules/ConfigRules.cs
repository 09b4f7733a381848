/*
 * Pins how the config layer reads tab-separated tables and key-value text, using the two row
 * classes declared here. Each test starts from an empty Config, pushes a table's text under a name
 * with the row type to build, then reads rows back through GameConfig or Config and checks each
 * field. The stage test also sets MainGame.inst, a server id and a registered module, calls
 * LoginView's private ServerSwitchConfig by reflection, and puts those statics back at the end.
 */
using System.Runtime.CompilerServices;
using System.Reflection;
// Rules of the config tables (src/Framework/Config, src/GameConfig.cs, src/GameConfigData.cs).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Rules
{
    /// <summary>
    /// Read both ways: the col column's "Blue" by name, and the colNum column's 1 by position,
    /// which gives Green.
    /// </summary>
    public enum TColor { Red, Green, Blue }

    /// <summary>
    /// One field for each column type the parser fills; noColumn and noColumnArr have no column, so
    /// they show what an absent column leaves behind.
    /// </summary>
    public class T1TypesConfig : GameConfigData
    {
        public string id;
        public int i; public long l; public float f; public double d; public bool b; public byte by;
        public TColor col; public TColor colNum;
        public int[] ia; public int[][] iaa; public string[][][] sa3;
        public Vector3 pos; public object json;
        public string noColumn; public int[] noColumnArr;
    }

    // A stage-variant table as the ChangeByStage tables are (string id, IVariableCfg).
    public class T1StageConfig : ConfigData, IVariableCfg
    {
        public string id;
        public int v;
        /// <summary>
        /// Lets a stage variant row take the plain id: after the switch, row "1001#2" reads back
        /// with id "1001".
        /// </summary>
        public void ChangeId(string sid) { id = sid; }
    }

    public class ConfigRules
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with no table left by
        /// another.
        /// </summary>
        public ConfigRules()
        {
            Config.Clear();
        }

        /// <summary>
        /// First row is column names, second is column types; "1003" puts "bad" in an int column,
        /// so it is the one malformed row.
        /// </summary>
        const string StageTable =
            "id\tv\nstring\tint\n" +
            "1001\t1\n" +
            "1001#2\t2\n" +
            "1002\t3\n" +
            "1003\tbad\n";

        [Fact]
        public void A_row_fills_every_field_type_and_a_missing_id_gives_null()
        {
            // Starts with a BOM and uses \r\n, which the parser must strip; "note" has no field
            // and is skipped, the blank line is no row, and "a2" gives only an id.
            string text = "\uFEFFid\ti\tl\tf\td\tb\tby\tcol\tcolNum\tia\tiaa\tsa3\tpos\tjson\tnote\r\n" +
                "string\tint\tlong\tfloat\tdouble\tbool\tbyte\tTColor\tint\tint[]\tint[][]\tstring[][][]\tVECTOR\tJSON\tstring\r\n" +
                "a1\t-7\t9000000000\t1.5\t2.25\ttrue\t200\tBlue\t1\t1,2,3\t1,2|3\ta,b|c;d\t_1,2,3.5\t{\"k\":[1,2]}\tignored\r\n" +
                "\r\n" +
                "a2\n";
            Config.PushPreparseExcel("T1TypesConfig", text, typeof(T1TypesConfig));

            var r = GameConfig.get<T1TypesConfig>("a1");
            Assert.Equal(-7, r.i);
            Assert.Equal(9000000000L, r.l);
            Assert.Equal(1.5f, r.f);
            Assert.Equal(2.25, r.d);
            Assert.True(r.b);
            Assert.Equal((byte)200, r.by);
            Assert.Equal(TColor.Blue, r.col);
            Assert.Equal(TColor.Green, r.colNum);
            Assert.Equal(new[] { 1, 2, 3 }, r.ia);
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3 } }, r.iaa);
            Assert.Equal(new[] { new[] { new[] { "a", "b" }, new[] { "c" } }, new[] { new[] { "d" } } }, r.sa3);
            // The VECTOR cell "_1,2,3.5" reads as (-1, 2, 3.5): a leading underscore is taken as a
            // minus sign.
            Assert.Equal(new Vector3(-1, 2, 3.5f), r.pos);
            var json = (Dictionary<string, object>)r.json;
            Assert.Equal(2, ((System.Collections.IList)json["k"]).Count);
            // A field with no column gets "" or an empty array rather than null.
            Assert.Equal("", r.noColumn);
            Assert.Empty(r.noColumnArr);

            var empty = GameConfig.get<T1TypesConfig>("a2");
            Assert.Equal(0, empty.i);
            Assert.False(empty.b);
            Assert.Equal("", empty.noColumn);
            // An empty array cell gives an empty array, but an empty JSON cell gives null.
            Assert.Empty(empty.iaa);
            Assert.Null(empty.json);

            Assert.Null(GameConfig.get<T1TypesConfig>("a9"));
            // Only a1 and a2 count, so the blank line made no row.
            Assert.Equal(2, GameConfig.getCount<T1TypesConfig>());
        }

        [Fact]
        public void A_malformed_row_is_reported_and_left_out_of_the_table()
        {
            // The text is only stored here; it is parsed at getConfig, which is why the console is
            // captured around that call alone.
            Config.PushPreparseExcel("T1StageConfig", StageTable, typeof(T1StageConfig));
            var log = new StringWriter();
            var old = System.Console.Out;
            System.Console.SetOut(log);
            Dictionary<string, ConfigData> table;
            try { table = Config.getConfig<T1StageConfig>(); }
            finally { System.Console.SetOut(old); }
            Assert.Contains("bad", log.ToString());
            // Keys keep file order, with the bad row left out.
            Assert.Equal(new[] { "1001", "1001#2", "1002" }, table.Keys);
            Assert.Null(Config.get<T1StageConfig>("1003"));
        }

        // LoginView.ServerSwitchConfig, as the login runs it: server 10001 is in stage 2, so "1001#2" replaces "1001"
        // whether the table is still raw or already parsed; a plain key with no allowed variant stays.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ServerSwitchConfig_puts_the_stage_variant_in_the_plain_ids_place(bool parsedFirst)
        {
            Config.PushPreparseExcel("T1StageConfig#", StageTable, typeof(T1StageConfig));
            if (parsedFirst) Config.getConfig<T1StageConfig>();
            // GetUninitializedObject runs no constructor, so MainGame and LoginView exist without
            // any of their own setup.
            MainGame.inst = (MainGame)RuntimeHelpers.GetUninitializedObject(typeof(MainGame));
            // ChangeByStage names the table to switch; "#2=10001" puts server 10001 in stage 2,
            // which the ServerSid below selects.
            MainGame.inst.ServerConfig = Config.parseFConfig("ChangeByStage=T1StageConfig\n#1=10000\n#2=10001", false);
            Facade.registerModule<UserInfoController>();
            UserInfoModel.inst.ServerSid = "10001";
            typeof(LoginView).GetMethod("ServerSwitchConfig", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(RuntimeHelpers.GetUninitializedObject(typeof(LoginView)), null);

            var row = Config.get<T1StageConfig>("1001");
            Assert.Equal("1001", row.id);
            Assert.Equal(2, row.v);
            Assert.Equal(3, Config.get<T1StageConfig>("1002").v);
            // The variant's own key is gone once it has taken "1001"'s place, and FirstId still
            // names the plain id.
            Assert.False(Config.contains<T1StageConfig>("1001#2"));
            Assert.Equal("1001", Config.getHeadInfo<T1StageConfig>().FirstId);
            // Put the statics back so later tests don't find this test's MainGame or modules.
            MainGame.inst = null;
            Facade.clearModule();
        }

        [Theory]
        [InlineData(false, "A", "Key")]
        [InlineData(true, "a", "key")]
        public void ParseFConfig_reads_key_value_lines(bool lowerKey, string a, string key)
        {
            // Covers a comment line, a blank line, spaces around key and value, a value that holds
            // '=' (split at the first), a line with no '=' (dropped), and a repeated key whose
            // later value wins while the key keeps its first place.
            string text = "// servers\n\n A = x=y \n#1=7|8\nno equals here\nKey=1\r\nKey=later\r\n";
            var dic = Config.parseFConfig(text, lowerKey);
            Assert.Equal(new[] { a, "#1", key }, dic.Keys.ToArray());
            Assert.Equal("x=y", dic[a]);
            Assert.Equal("7|8", dic["#1"]);
            Assert.Equal("later", dic[key]);
        }
    }
}
