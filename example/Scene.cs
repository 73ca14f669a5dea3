using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code where Unity would load it from the scene file: the objects, their
/// components and the public fields that the inspector would fill.
/// </summary>
public static class Scene {

	public static RectTransform healthBar;

	public static void Load() {
		Engine.Clear();
		Screen.currentResolution = new Resolution { width = 1280, height = 720 };

		GameObject camera = Place("Main Camera", new Vector3(0, 1, -10));
		camera.AddComponent<Camera>();
		GyroController gyro = camera.AddComponent<GyroController>();
		gyro.camera = camera;
		gyro.sphere = camera;
		camera.AddComponent<SmoothMove>().focusPoint = Place("Nemere View", new Vector3(0, 1, -4));

		GameObject nemere = Place("Nemere", Vector3.zero);
		nemere.AddComponent<NemereFallDown>();

		GameObject game = new GameObject("Game");
		game.AddComponent<AudioSource>();
		GameController controller = game.AddComponent<GameController>();
		controller.AIDestObj = nemere;
		controller.spawnReferences = new[] {
			Place("Spawn", new Vector3(-6, 2, 16)), Place("Spawn", new Vector3(0, 3, 19)), Place("Spawn", new Vector3(6, 1, 17))
		};
		GameObject enemy = Template("Enemy");
		enemy.AddComponent<AIEntityObject>().damageToNemere = 10;
		GameObject friend = Template("Friend");
		friend.AddComponent<AIEntityObject>().damageToNemere = -10;
		controller.AIEntityPrefabls = new[] { enemy, enemy, friend };

		AICommonEffects effects = game.AddComponent<AICommonEffects>();
		effects.spawnEffects = new[] { Template("SpawnEffect") };
		effects.dieEffects = new[] { Template("DieEffect") };
		effects.nemereHeadDieEffect = Template("NemereHeadDieEffect");
		effects.getLifeEffects = new[] { Template("GetLifeEffect") };
		effects.shotEffects = new[] { Template("ShotEffect") };

		Fill(controller);
		Fill(game.AddComponent<SoundHandler>());
		Fill(game.AddComponent<MenuHandler>());

		GameObject bar = new GameObject("HealthBar");
		healthBar = bar.AddComponent<RectTransform>();
		bar.AddComponent<HealthBarDisplayer>();
	}

	static GameObject Place(string name, Vector3 position) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	/// <summary>An inactive object that the scripts copy; its art is not part of this project.</summary>
	static GameObject Template(string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>Gives each empty panel, text and sound field an object named after the field.</summary>
	static void Fill(Component component) {
		foreach (FieldInfo field in component.GetType().GetFields()) {
			if (field.IsStatic || field.GetValue(component) != null) continue;
			if (field.FieldType == typeof(GameObject)) field.SetValue(component, new GameObject(field.Name));
			if (field.FieldType == typeof(Text)) field.SetValue(component, new GameObject(field.Name).AddComponent<Text>());
			if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip(field.Name));
		}
	}
}
