using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts and the stand-in share statics, as Unity does without a domain reload: the tests stay in
// one class, so they run one at a time, and each puts the statics back and loads its own scene.
public class GameTests {
	const float Dt = Program.FrameTime;
	/// <summary>
	/// These are indexes into AIEntityPrefabls, which Scene.Load fills as enemy, enemy, friend, so
	/// 0 is an enemy and 2 the friend.
	/// </summary>
	const int Enemy = 0, Friend = 2;
	/// <summary>
	/// Receives everything printed, which is how sounds (sound: NAME) and opened pages are
	/// observed.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// Read through the statics on each use instead of cached, so they follow the components of the
	/// scene this test loaded.
	/// </summary>
	GameController game => GameController.instance;
	MenuHandler menu => MenuHandler.instance;

	public GameTests() {
		Time.timeScale = 1;
		AIEntityObject.speed = 5;
		SmoothMove.focusOnNemere = true;
		GyroController.isGyroMode = false;
		GyroController.doProcess = true;
		Input.gyro.attitude = Quaternion.identity;
		// killAll and AIInstanceNum are private statics that would otherwise carry over from the
		// previous test's entities.
		typeof(AIEntityObject).GetField("killAll", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(AIEntityObject).GetField("AIInstanceNum", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		// Redirected before Scene.Load so that anything printed while the scene starts is captured
		// too.
		Console.SetOut(output);
		Scene.Load();
		// This single frame runs every component's Start before any test body touches the
		// instances.
		Engine.Frame(Dt);
	}

	string Printed() {
		string text = output.ToString();
		// Clearing on each read means the next call sees only what happened since, and tests call
		// it bare just to discard earlier output.
		output.GetStringBuilder().Clear();
		return text;
	}

	/// <summary>
	/// Only active objects count, so the inactive Enemy and Friend templates are left out while
	/// their live clones are included.
	/// </summary>
	AIEntityObject[] Entities() => Engine.objects.Where(go => go.activeSelf).Select(go => go.GetComponent<AIEntityObject>()).Where(e => e != null).ToArray();

	bool Exists(string name) => Engine.objects.Any(go => go.name == name);

	/// <summary>An entity copied from the scene's prefab and set going as GameController.Spawn does; it starts in one frame.</summary>
	AIEntityObject Spawn(int prefab, Vector3 at) {
		GameObject go = (GameObject)GameObject.Instantiate(game.AIEntityPrefabls[prefab], at, Quaternion.identity);
		// Instantiate copies the template's inactive flag, and Engine.Frame skips inactive
		// objects, so the clone must be switched on before its Start can run.
		go.SetActive(true);
		Engine.Frame(Dt);
		return go.GetComponent<AIEntityObject>();
	}

	static Quaternion Rotation() => Camera.main.transform.rotation;

	/// <summary>
	/// Gives the angle in degrees between two rotations as 2·acos(|dot|). The absolute value treats
	/// q and -q as one rotation, and Min keeps a dot rounded just above 1 from failing acos. For
	/// example, identity against Euler(0, 20, 0) has dot cos 10°, which gives 20.
	/// </summary>
	static double Angle(Quaternion a, Quaternion b) => 2 * Math.Acos(Math.Min(1, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w))) * 180 / Math.PI;

	/// <summary>
	/// Maps [0, 360) to (-180, 180], so 350 reads as -10 and a small negative pitch or roll
	/// compares as negative.
	/// </summary>
	static float Signed(float degrees) => degrees > 180 ? degrees - 360 : degrees;

	[Fact]
	public void TheSceneOpensOnTheStartMenu() {
		Assert.Equal(new[] { "StarterPanel" }, Program.ActivePanels());
	}

	[Fact]
	public void TheGameDescriptionPausesTheGameUntilHidden() {
		menu.showGameDescriptionMenu();
		Assert.True(menu.GameDescriptionPanel.activeSelf && game.paused);
		Assert.Equal(0, Time.timeScale);
		menu.hideGameDescriptionMenu();
		Assert.False(menu.GameDescriptionPanel.activeSelf || game.paused);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void StartingAGameResetsItBringsNemereBackAndLaughs() {
		game.addDamageToNemere(30);
		NemereFallDown.instance.fallDown();
		Program.Wait(1);
		// Before the game starts, the camera heads for Nemere View at z = -4 at 3 units a second,
		// so after 30 frames it is near -7. The final assert shows startGame sent it back to -10.
		Assert.True(Camera.main.transform.position.z > -9.5f);
		Printed();
		game.startGame();
		Assert.Contains("sound: nemereLaugh", Printed());
		Program.Wait(2);
		Assert.Equal(new[] { "InGameGUI" }, Program.ActivePanels());
		Assert.Equal(100, game.getNemereHealth());
		Assert.Equal("0", game.ScoreTx.text);
		Assert.Equal(2.4f, AIEntityObject.speed, 3);
		Assert.Equal(Vector3.zero, game.AIDestObj.transform.position);
		Assert.Equal(-10, Camera.main.transform.position.z);
	}

	[Fact]
	public void AGameSpawnsEntitiesAtTheSpawnPointsOnATimerAndSpeedsThemUp() {
		game.startGame();
		Engine.Frame(Dt);
		GameObject first = Entities().Single().gameObject;
		Assert.Contains(first.name, new[] { "Enemy(Clone)", "Friend(Clone)" });
		Assert.Contains(game.spawnReferences, s => s.transform.position.Equals(first.transform.position));
		// Wait(1.1f) runs 33 frames and is expected to add exactly one entity. The 3.9 s that
		// follow (117 frames) are expected to bring speed to 3.
		Program.Wait(1.1f);
		Assert.Equal(2, Entities().Length);
		Program.Wait(3.9f);
		Assert.Equal(3, AIEntityObject.speed, 1);
	}

	[Fact]
	public void AnEntityFliesTowardTheCameraThenToNemere() {
		// The camera is more than 8 units away; the way to it passes 3 units over Nemere, too high for
		// the drift to bring the entity into contact before it turns.
		AIEntityObject entity = Spawn(Enemy, new Vector3(0, 4, 5));
		Assert.Contains(Engine.objects, go => go.name == "SpawnEffect(Clone)" && go.transform.position.Equals(new Vector3(0, 4, 5)));
		float leastZ = 5;
		// Runs at most 600 frames (20 s of game time) and stops early once the entity's object
		// leaves Engine.objects.
		for (int i = 0; i < 600 && Engine.objects.Contains(entity.gameObject); i++) {
			Engine.Frame(Dt);
			leastZ = Math.Min(leastZ, entity.transform.position.z);
		}
		// A least z below -1 means the entity flew past Nemere's z = 0 toward the camera. Health
		// 90 then shows the enemy's damage of 10 landed once it came back.
		Assert.True(leastZ < -1);
		Assert.Equal(90, game.getNemereHealth());
	}

	[Fact]
	public void ContactWithNemereHurtsOrHeals() {
		game.startGame();
		game.addDamageToNemere(30);
		Printed();
		// Spawning on Nemere's own position is expected to make contact within the spawn frame: 70
		// less the enemy's 10 gives 60, and the friend's -10 then gives 70.
		Spawn(Enemy, Vector3.zero);
		Assert.Equal(60, game.getNemereHealth());
		string printed = Printed();
		Assert.Contains("sound: losingLife", printed);
		Assert.DoesNotContain("deathEnemy", printed);
		Assert.True(Exists("DieEffect(Clone)"));
		Spawn(Friend, Vector3.zero);
		Assert.Equal(70, game.getNemereHealth());
		Assert.Contains("sound: getLife", Printed());
		Assert.True(Exists("GetLifeEffect(Clone)"));
	}

	[Fact]
	public void ShootingAnEnemyScoresAndAFriendDoesNot() {
		game.startGame();
		AIEntityObject enemy = Spawn(Enemy, new Vector3(0, 0, 10)), friend = Spawn(Friend, new Vector3(0, 0, 12));
		int alive = AIEntityObject.getAIEntityNumber();
		Printed();
		enemy.addDamage();
		Engine.Frame(Dt);
		Assert.Equal(alive - 1, AIEntityObject.getAIEntityNumber());
		Assert.Equal("50", game.ScoreTx.text);
		Assert.Contains("sound: deathEnemy", Printed());
		Assert.True(Exists("DieEffect(Clone)"));
		friend.addDamage();
		Engine.Frame(Dt);
		Assert.Equal("50", game.ScoreTx.text);
		Assert.True(Exists("NemereHeadDieEffect(Clone)"));
	}

	[Fact]
	public void TheHudShowsPointsAndHealth() {
		game.startGame();
		game.addPoint(120);
		game.addDamageToNemere(50);
		Engine.Frame(Dt);
		Assert.Equal("120", game.ScoreTx.text);
		// Checked after a frame so HealthBarDisplayer's Update has run on the new health.
		Assert.Equal(new Vector2(203, 145), Scene.healthBar.sizeDelta);
	}

	[Fact]
	public void LosingAllHealthEndsTheGameWithAScore() {
		game.startGame();
		Program.Wait(2);
		game.addPoint(350);
		AIEntityObject[] alive = Entities();
		Printed();
		// Taking a full 100 is expected to end the game within the next frame, removing every
		// entity that was alive without playing the enemy death sound.
		game.addDamageToNemere(100);
		Engine.Frame(Dt);
		Assert.Empty(Entities().Intersect(alive));
		string printed = Printed();
		Assert.Contains("sound: deathNemere", printed);
		Assert.DoesNotContain("deathEnemy", printed);
		Assert.Equal("350", menu.ScorePtsTx.text);
		Assert.Equal("Ezt komolyan gondoltad?", menu.ScoreDescriptionTx.text);
		// 1.4 s is 42 frames with no panel showing, and 6 frames more bring up ScoreGui, so the
		// switch is expected between 1.4 and 1.6 s after the end.
		Program.Wait(1.4f);
		Assert.Empty(Program.ActivePanels());
		Program.Wait(0.2f);
		Assert.Equal(new[] { "ScoreGui" }, Program.ActivePanels());
		Assert.True(game.AIDestObj.transform.position.y < -1);
		Assert.True(Camera.main.transform.position.z > -9);
	}

	[Fact]
	public void TheEndScreenOpensThePromoPage() {
		menu.GoEndGui();
		menu.GoWebPage();
		Assert.Equal(new[] { "EndGui" }, Program.ActivePanels());
		Assert.Contains("open url: http://www.bookshop.example/book/promo-title?campaign=promo150518", Printed());
	}

	[Fact]
	public void TheGyroscopeTurnsTheCameraUntilSwitchedOff() {
		GyroController.instance.gyroModeOn();
		Input.gyro.attitude = Quaternion.Euler(10, 20, 30);
		Program.Wait(1);
		// More than 10 degrees means the camera followed the tilted attitude. After gyroModeOFF, a
		// 128-pixel drag must still turn it over 5 degrees, showing touch control is back.
		Assert.True(Angle(Quaternion.identity, Rotation()) > 10);
		GyroController.instance.gyroModeOFF();
		Program.Wait(1);
		Quaternion before = Rotation();
		Program.Touch(100, 300, 128, 0);
		Assert.True(Angle(before, Rotation()) > 5);
	}

	[Fact]
	public void DraggingAFingerPitchesAndYawsWithoutRoll() {
		Program.Touch(100, 300, 128, 0);
		Vector3 angles = Camera.main.transform.eulerAngles;
		// A 128-pixel horizontal drag must give exactly 10 degrees of yaw, with pitch and roll at
		// 0 after rounding. A 72-pixel vertical drag must then give a negative pitch while roll
		// stays 0.
		Assert.Equal(new[] { 0, 10f, 0 }, new[] { Signed(angles.x), angles.y, Signed(angles.z) }.Select(a => (float)Math.Round(a, 1)));
		Program.Touch(100, 300, 0, 72);
		angles = Camera.main.transform.eulerAngles;
		Assert.True(Signed(angles.x) < -5);
		Assert.Equal(0, Signed(angles.z), 1);
	}

	[Fact]
	public void DamagingNemereTakesHealth() {
		game.addDamageToNemere(30);
		Assert.Equal(70, game.getNemereHealth());
		Assert.Contains("sound: losingLife", Printed());
	}

	[Fact]
	public void AnEffectIsAnActiveCopyOfItsTemplate() {
		GameObject copy = AICommonEffects.instance.getARandomShotEffect();
		Assert.True(copy.activeSelf);
		Assert.Equal("ShotEffect(Clone)", copy.name);
		Assert.False(AICommonEffects.instance.shotEffects[0].activeSelf);
	}

	[Fact]
	public void TheScoreRemarkChangesAtEachBandEdge() {
		// Uses pairs around 300, 500, 700 and 1000, so each remark is checked at its lower edge
		// and just below it.
		string[] remarks = new[] { 299, 300, 499, 500, 699, 700, 999, 1000 }.Select(score => {
			menu.GoScoreResult(score);
			return menu.ScoreDescriptionTx.text;
		}).ToArray();
		Assert.Equal(new[] { "Ez elég gyenge :(", "Ezt komolyan gondoltad?", "Ezt komolyan gondoltad?", "Próbálkozz még!",
			"Próbálkozz még!", "Kezdünk irigykedni :)", "Kezdünk irigykedni :)", "Őrült jó voltál!" }, remarks);
	}

	[Fact]
	public void HealthStaysAtMost100AndTheBarAtLeast0() {
		game.startGame();
		// A friend's heal from a full 100 must leave health at 100, and 150 damage must stop the
		// bar width at 0 instead of going negative.
		Spawn(Friend, Vector3.zero);
		Engine.Frame(Dt);
		Assert.Equal(100, game.getNemereHealth());
		game.addDamageToNemere(150);
		Engine.Frame(Dt);
		Assert.Equal(0, Scene.healthBar.sizeDelta.x);
	}

	[Fact]
	public void SpeedStopsAt10() {
		game.startGame();
		// Starting just under the cap, one second of play must raise speed to exactly 10 and no
		// further.
		AIEntityObject.speed = 9.9f;
		Program.Wait(1);
		Assert.Equal(10, AIEntityObject.speed);
	}

	[Fact]
	public void KillAllAIKillsSilentlyOnlyTheLiveEntities() {
		Spawn(Enemy, new Vector3(0, 0, 10));
		Spawn(Friend, new Vector3(0, 0, 12));
		Printed();
		// Both live entities must go within one frame without the enemy death sound, while an
		// enemy spawned afterwards must survive the following second.
		AIEntityObject.KillAllAI();
		Engine.Frame(Dt);
		Assert.Empty(Entities());
		Assert.Equal(0, AIEntityObject.getAIEntityNumber());
		Assert.DoesNotContain("deathEnemy", Printed());
		Spawn(Enemy, new Vector3(0, 0, 10));
		Program.Wait(1);
		Assert.Single(Entities());
	}

	[Fact]
	public void WhilePausedNothingMovesAndTheScoreScreenWaits() {
		game.startGame();
		Program.Wait(1);
		Transform entity = Entities()[0].transform;
		Vector3 at = entity.position;
		menu.showGameDescriptionMenu();
		menu.GoScoreResult(100);
		Program.Wait(3);
		Assert.Equal(at, entity.position);
		Assert.False(menu.ScoreGui.activeSelf);
		menu.hideGameDescriptionMenu();
		Assert.False(menu.ScoreGui.activeSelf);
		Program.Wait(1.6f);
		Assert.NotEqual(at, entity.position);
		Assert.True(menu.ScoreGui.activeSelf);
	}

	[Fact]
	public void TouchesAtTheRightEdgeOrWithoutTimeDoNotTurnAndPausedMomentumIsDropped() {
		// A touch at x = 1100 on the 1280-wide screen and one with deltaTime 0 must both leave the
		// camera unturned. Momentum of 40 set during a frame with doProcess false must then be
		// dropped, not applied on the next processed frame.
		Program.Touch(1100, 300, 128, 72);
		Program.Touch(100, 300, 128, 72, 0);
		Assert.Equal(Quaternion.identity, Rotation());
		GyroController.instance.momentum = new Vector3(0, 40, 0);
		GyroController.doProcess = false;
		Engine.Frame(Dt);
		GyroController.doProcess = true;
		Engine.Frame(Dt);
		Assert.Equal(Quaternion.identity, Rotation());
	}

	[Fact]
	public void TheGyroscopeClosesAQuarterOfTheGapAFrameAndCapturesTheYawAgainAfterAReset() {
		GyroController.instance.gyroModeOn();
		Input.gyro.attitude = Quaternion.Euler(10, 20, 30);
		Program.Wait(2 * Dt);
		Quaternion before = Rotation();
		Engine.Frame(Dt);
		Quaternion after = Rotation();
		Program.Wait(5);
		Quaternion settled = Rotation();
		// One frame must close a quarter of the gap, so the angle left shrinks to 0.75 of what it
		// was; for example, 40 degrees becomes 30. Raising the yaw from 20 to 40 must turn the
		// camera by 20, and after startGame the yaw is captured again, moving it more than 1
		// degree.
		Assert.Equal(0.75 * Angle(before, settled), Angle(after, settled), 0.2);
		Input.gyro.attitude = Quaternion.Euler(10, 40, 30);
		Program.Wait(5);
		Quaternion turned = Rotation();
		Assert.Equal(20, Angle(settled, turned), 0.2);
		game.startGame();
		Program.Wait(5);
		Assert.True(Angle(turned, Rotation()) > 1);
	}
}
