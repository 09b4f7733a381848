using System.Linq;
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
	}
}
