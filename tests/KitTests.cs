/*
 * Exercises the demo-kit parts of the scene, which are the weapon switch, step bar, radar cone,
 * scene loader, Health, spells and the typed command runner. Each test sends command lines through
 * Do, then reads component fields, objects found by name and the printed log. Starting values such
 * as 100 hp or step 5 are the scene's own.
 */
using Play;
using UnityEngine;
using Xunit;

public class KitTests : SceneTest
{
	static int Focused()
	{
		return Get<SpaceD_WeaponSwitch>("WeaponSwitch").currentIndex;
	}

	/// <summary>
	/// Three weapons wrap both ways: from 1, two right presses go to 2 and then 0, and a left press
	/// from 0 lands on 2. Only the focused weapon's example object is found.
	/// </summary>
	[Fact]
	public void ArrowKeysCycleTheWeaponSwitchBothWays()
	{
		Assert.True(Commands.Find("ExampleWeapon1", true) != null);
		Assert.Null(Commands.Find("ExampleWeapon2", true));
		Do("key RightArrow");
		Assert.Equal(1, Focused());
		Assert.True(Commands.Find("ExampleWeapon2", true) != null);
		Assert.Null(Commands.Find("ExampleWeapon1", true));
		Do("key RightArrow", "key RightArrow");
		Assert.Equal(0, Focused());
		Do("key LeftArrow");
		Assert.Equal(2, Focused());
		Assert.True(Commands.Find("ExampleWeapon3", true) != null);
		Do("key LeftArrow");
		Assert.Equal(1, Focused());
		// The tip stays faded while the switch panel shows, and it fades back in once the panel's
		// alpha is zero.
		UILabel tip = Get<UILabel>("WeaponTip");
		Do("wait 1");
		Assert.True(tip.alpha < 0.01f);
		Get<UIPanel>("WeaponSwitch").alpha = 0f;
		Do("wait 2");
		Assert.True(tip.alpha > 0.99f);
	}

	/// <summary>
	/// The bar goes from 5 to 4 by 0.75 s and down to 0 by 2.75 s. It then climbs back to 4 and 5,
	/// so it reverses rather than jumping.
	/// </summary>
	[Fact]
	public void StepBarStepsDownAndBackThenLoops()
	{
		SpaceD_StepBar bar = Get<SpaceD_StepBar>("StepBar");
		Assert.Equal(5, bar.currentStep);
		Do("wait 0.75");
		Assert.Equal(4, bar.currentStep);
		Do("wait 2");
		Assert.Equal(0, bar.currentStep);
		Do("wait 2");
		Assert.Equal(4, bar.currentStep);
		Do("wait 0.5");
		Assert.Equal(5, bar.currentStep);
	}

	[Fact]
	public void RadarConeTurnsOneDegreeAFrame()
	{
		Transform cone = Commands.Find("RadarCone", true).transform;
		float before = cone.localRotation.eulerAngles.z;
		// One second of waiting turns the cone 30 degrees, which is 30 frames at one degree each.
		Do("wait 1");
		Assert.Equal(30f, cone.localRotation.eulerAngles.z - before, 1);
	}

	[Fact]
	public void LoadSceneLoadsItsNamedLevelAndIsInertWithoutOne()
	{
		// The empty button goes first, so any LoadLevel line can only come from the named one.
		Do("tap LoadSceneButtonEmpty LoadScene");
		Assert.False(Printed("LoadLevel"));
		Do("tap LoadSceneButton LoadScene");
		Assert.True(Printed("LoadLevel DemoScene"));
	}

	[Fact]
	public void HealthTakesDamageRegeneratesAndDiesIntoABody()
	{
		Health health = Get<Health>("Target");
		Do("tap Target ApplyDamage 30 0,0,0");
		Assert.Equal(70f, health.Hp);
		Assert.True(Printed("audio TargetHit"));
		Do("wait 1.2");
		Assert.Equal(75f, health.Hp);
		Do("wait 10");
		Assert.Equal(100f, health.Hp);

		// The body copies the live pose: Bone at local (0, 1, 0) under (1, 2, 3) ends at (1, 3,
		// 3). The body's velocity is the vector given with the killing damage.
		Transform oldBody = Commands.Find("TargetBody", true).transform;
		oldBody.position = new Vector3(1f, 2f, 3f);
		GameObject bone = new GameObject("Bone");
		bone.transform.SetParent(oldBody, false);
		bone.transform.localPosition = new Vector3(0f, 1f, 0f);
		// Seed 1 picks a dead body, and seed 2, in the next test, picks an explosion.
		UnityEngine.Random.InitState(1);
		Do("tap Target ApplyDamage 150 0,5,0");
		Assert.Null(Commands.Find("Target", false));
		GameObject body = Commands.Find("TargetDeadbody(Clone)", true);
		Assert.NotNull(body);
		Assert.Equal(new Vector3(1f, 2f, 3f), body.transform.position);
		Assert.Equal(new Vector3(0f, 5f, 0f), body.GetComponent<Rigidbody>().velocity);
		Assert.Equal(new Vector3(1f, 3f, 3f), body.transform.Find("Bone").position);
		Assert.Null(Commands.Find("TargetExplosion(Clone)", true));
		// Damage after death spawns no second body.
		health.ApplyDamage(10f, Vector3.zero);
		Do("wait 0.1");
		Assert.Null(Commands.Find("TargetDeadbody(Clone)#2", false));
		Do("wait 3");
		Assert.Null(Commands.Find("TargetDeadbody(Clone)", false));
	}

	[Fact]
	public void HealthCanDieIntoAnExplosion()
	{
		Commands.Find("TargetBody", true).transform.position = new Vector3(1f, 2f, 3f);
		UnityEngine.Random.InitState(2);
		Do("tap Target ApplyDamage 100 0,0,0");
		Assert.Null(Commands.Find("Target", false));
		Assert.Equal(new Vector3(1f, 2f, 3f), Commands.Find("TargetExplosion(Clone)", true).transform.position);
		Assert.Null(Commands.Find("TargetDeadbody(Clone)", true));
		Do("wait 3");
		Assert.Null(Commands.Find("TargetExplosion(Clone)", false));
	}

	[Fact]
	public void HealthWithALifetimeExpiresIntoOneBody()
	{
		// A 2 s lifetime kills the target between 1.5 s and 2.5 s and leaves exactly one body.
		Get<Health>("Target").LifeTime = 2f;
		Do("wait 1.5");
		Assert.NotNull(Commands.Find("Target", true));
		Do("wait 1");
		Assert.Null(Commands.Find("Target", false));
		Assert.NotNull(Commands.Find("TargetDeadbody(Clone)", true));
		Assert.Null(Commands.Find("TargetDeadbody(Clone)#2", false));
	}

	[Fact]
	public void SpellsAndTheirFlagOperations()
	{
		// Get is zero-based while IDs start at 1, and index 3 throws, so three spells exist. Has
		// needs every given bit, so None always passes, while Is needs the exact set.
		SpellInfo blizzard = Scene.Spells.Get(1);
		Assert.Equal("Blizzard", blizzard.Name);
		Assert.Equal(1, Scene.Spells.Get(0).ID);
		Assert.Throws<System.IndexOutOfRangeException>(() => Scene.Spells.Get(3));
		SpellInfo_Flags flags = blizzard.Flags;
		Assert.True(flags.Has(SpellInfo_Flags.Area));
		Assert.False(flags.Has(SpellInfo_Flags.Area | SpellInfo_Flags.Passive));
		Assert.True(flags.Has(SpellInfo_Flags.None));
		Assert.False(flags.Is(SpellInfo_Flags.Area));
		Assert.True(flags.Is(SpellInfo_Flags.Channeled | SpellInfo_Flags.Area));
		flags = flags.Add(SpellInfo_Flags.Instant);
		Assert.True(flags.Has(SpellInfo_Flags.Instant | SpellInfo_Flags.Area));
		flags = flags.Remove(SpellInfo_Flags.Area);
		Assert.True(flags.Is(SpellInfo_Flags.Instant | SpellInfo_Flags.Channeled));
		Assert.Equal(flags, flags.Remove(SpellInfo_Flags.Passive));
		Assert.True(flags.Remove(flags).Is(SpellInfo_Flags.None));
	}

	[Fact]
	public void TypedCommandsGoOnPastAWrongLineAndShowWidgets()
	{
		Do("# a comment", "", "jump high", "tap Nowhere Go", "key RightArrow", "show WeaponSwitch", "show WeaponTip");
		// Only the unknown verb and the tap on a missing object log errors. Comment and blank
		// lines log none, and the later lines still run.
		Assert.Equal(2, StandIn.Log.RemoveAll(l => l.StartsWith("error: ")));
		Assert.True(Printed("WeaponSwitch SpaceD_WeaponSwitch.currentIndex = 1"));
		Assert.True(Printed("WeaponTip label \"Use the arrow keys\""));
	}
}
