using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void The_program_boots_to_the_login_screen()
	{
		TestGame.Start();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView")));
		// The server list's pages hold ten servers each: the shipped list's one server is on the first.
		TestGame.Click("LoginView", "choose");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["LoginView"].GetComponentsInChildren<UIToggle>().Any(t => t.name == "1")));
		Assert.Equal("1-10 Servers", BaseView.showViewDic["LoginView"].GetComponentsInChildren<UIToggle>().Single(t => t.name == "1").transform.Find("label").GetComponent<FUILabel>().text);
		TestGame.Stop();
		// A platform list of 25 servers, S3 and S12 played recently: the picker opens on the recent tab alone lit, listing them;
		// its page tabs are one group, the page pressed alone lit and listing its own servers.
		try
		{
			AccountTests.PlatformLogin("0#", string.Join(",", Enumerable.Range(1, 25).Select(i => "[" + i + ",\"S" + i + "\",0,0,0]")), "3|12"); // no notice to show
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView") && TestGame.Find<FUILabel>("LoginView", "name").text == "S1")); // the list came: its first server named
			TestGame.Click("LoginView", "choose");
			Transform view = BaseView.showViewDic["LoginView"].transform;
			UIToggle[] tabs = null;
			Assert.True(TestGame.RunUntil(() => (tabs = view.Find("Content/ChooseServer/ServerList/Grid").GetComponentsInChildren<UIToggle>()).Any(t => t.name == "3")));
			Assert.True(TestGame.RunUntil(() => view.Find("Content/ChooseServer/ServerContentList/Table").Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.name).OrderBy(n => n).SequenceEqual(new[] { "S12", "S3" })));
			Assert.Equal(new[] { "near" }, tabs.Where(t => t.value).Select(t => t.name));
			foreach (int page in new[] { 1, 2, 3, 1 })
			{
				UICamera.Click(tabs.Single(t => t.name == page.ToString()).gameObject);
				Assert.Equal(new[] { page.ToString() }, tabs.Where(t => t.value).Select(t => t.name));
				Assert.Equal(Enumerable.Range(page * 10 - 9, page == 3 ? 5 : 10).Select(i => "S" + i).OrderBy(n => n),
					view.Find("Content/ChooseServer/ServerContentList/Table").Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.name).OrderBy(n => n));
			}
		}
		finally { PlatformSDK.PlatformService.AnswerOverride = null; TestGame.Stop(); }
	}
}
