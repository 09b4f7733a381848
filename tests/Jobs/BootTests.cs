using Xunit;

public class BootTests
{
	[Fact]
	public void The_program_boots_to_the_login_screen()
	{
		TestGame.Start();
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("LoginView")));
		TestGame.Stop();
	}
}
