using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// Characters, costumes and stats of the data file, as the match start puts them on the players.
/// </summary>
public class CharacterTests : SceneTest
{
	static CPlayerBase Player(int team, int index)
	{
		return Pitch._team[team].Players[index];
	}

	static bool HasPart(Transform bone, string name)
	{
		return bone.FindChild(name) != null;
	}

	[Fact]
	public void CharacterLoadsWithScaleWeightWeaponAndCostumes()
	{
		MatchScene.Build(new MatchOptions { NationA = "usa", NationB = "ger" });
		Host.Step();

		CFieldPlayer ger = (CFieldPlayer)Player(1, 1);
		Assert.Equal(1.2f, ger.transform.localScale.x, 3);
		Assert.Equal(1.04f, ger.transform.localScale.y, 3);
		Assert.Equal(90f, ger.rigidbody.mass);
		Assert.StartsWith("02", ger._Weapon.gameObject.name);
		Assert.Equal(2, ger.WeaponInfo.no);
		Assert.Equal(6, ger.WeaponInfo.level);

		CBody body = ger.GetComponent<CBody>();
		Assert.True(HasPart(body.RightShoe, "RIGHT_SHOE_PART ger_shoe"));
		Assert.True(HasPart(body.LeftHand, "LEFT_HAND_PART ger_glove"));
		// Keepers wear no gloves.
		Assert.Null(Player(1, 0).GetComponent<CBody>().LeftHand.FindChild("LEFT_HAND_PART ger_glove"));
	}

	[Fact]
	public void ComputerTakesHeadByCodeAndRareLevel()
	{
		MatchScene.Build(new MatchOptions { NationA = "kor", NationB = "bra" });
		Host.Step();

		// The user's own kor wears the level 2 head it has equipped; the computer's bra, which the
		// user does not own, gets the level 2 head of its code.
		Assert.True(HasPart(Player(0, 1).GetComponent<CBody>().Head, "HEAD_PART kor_head_2"));
		Assert.True(HasPart(Player(1, 1).GetComponent<CBody>().Head, "HEAD_PART bra_head_2"));

		// Against the user's own kor (level 2 head) the computer drops to level 1.
		MatchScene.Build(new MatchOptions { NationA = "bra", NationB = "kor" });
		Host.Step();
		Assert.True(HasPart(Player(1, 1).GetComponent<CBody>().Head, "HEAD_PART kor_head_1"));
		Assert.Equal("kor_b1", CSingleton<CPlayerSetting>.Instance.FindCostumeId(CostumeType.BODY_ITEM, "kor", 1));
	}

	[Fact]
	public void SetStatTurnsLevelsIntoValues()
	{
		MatchScene.Build(new MatchOptions { NationA = "kor", NationB = "bra", HumanA = true });
		Host.Step();

		// kor's speed level 7: 4.7 + 0.6 * 6 / 9.
		CPlayerBase human = Player(0, 1);
		Assert.Equal(5.1f, human.GetMaxSpeed(), 3);

		CStatInfo top = new CStatInfo();
		for (int k = 0; k < (int)PlayerFeature.StatSize; k++) top.values[k] = 10;
		human.SetStat(top);
		Assert.Equal(5.3f, human.GetMaxSpeed(), 3);
		Assert.Equal(26000f, human.SpeedForce, 1);
		Assert.Equal(0f, human.KickAccuracy, 3);
		Assert.Equal(0.9f, human.StunRecovery, 3);
		Assert.Equal(10, human.WeaponGrade);

		// The computer runs at 0.9 of its speed and pushes with 0.75 of its force.
		CPlayerBase computer = Player(1, 1);
		computer.SetStat(top);
		Assert.Equal(5.3f * 0.9f, computer.GetMaxSpeed(), 3);
		Assert.Equal(26000f * 0.75f, computer.SpeedForce, 1);
	}
}
