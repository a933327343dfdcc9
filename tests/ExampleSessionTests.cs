using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The README's example session, line by line as typed at the start: the tutorial played
/// through, a rack stocked with an ordered dress, a shopper who buys it and pays.</summary>
public class ExampleSessionTests : GameTest
{
	static string[] SessionLines()
	{
		string readme = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "README.md"));
		string[] lines = readme.Split('\n');
		int start = Array.FindIndex(lines, l => l.Trim().StartsWith("dotnet run --project host -- House_01"));
		return lines.Skip(start + 1).TakeWhile(l => l.StartsWith("    ")).Select(l => l.Trim()).ToArray();
	}

	[Fact]
	public void ReadmeSessionPlaysTheTutorialAndACustomerPays()
	{
		Start("House_01", seed: 3);
		string[] lines = SessionLines();
		Assert.Equal("quit", lines.Last().Split(' ')[0]);
		int collect = Array.FindLastIndex(lines, l => l.StartsWith("tap ") && l.Contains("/Money"));
		Run(lines.Take(collect).ToArray());
		Assert.Equal(TutorialState.Finished, SC.tutorialManager.ReturnCurrentState());
		ElementObject register = SC.storageManager.listOfCashRegisters.Single(r => lines[collect].Contains("/" + r.refToModel.name + "/"));
		Assert.True(register.amountOfCash > 0);
		int coins = MoneyManager.Instance.Money, cash = register.amountOfCash;
		Run(lines.Skip(collect).ToArray());
		Assert.Equal(coins + cash, MoneyManager.Instance.Money);
		Assert.Equal(0, register.amountOfCash);
	}
}
