/*
 * Simulates a player for the game running under Host. Start registers the scenes, loads one and
 * runs six frames of 1/60 s, since Host.Run steps while t < 0.1 − 0.0001. Each gesture finds a
 * named live object and requires it to project inside the main camera's pixel area. It then sends
 * mouse positions and button edges, one Host.Frame per position, through Input.SetMouse. Key and
 * Send also advance one frame, so the game reacts before the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The host's input: what a player does on the screen, turned into mouse frames
public static class Player
{
	public const float FrameTime = 1.0f / 60;

	public static void Start(string scene)
	{
		Scenes.Register();
		Host.LoadScene(scene);
		Host.Run(0.1f);
	}

	// the newest active object of that name, one that stands on the screen first
	public static GameObject Find(string name)
	{
		Camera camera = Camera.main;
		// If no match is on screen, an off-screen match is returned, so Send and Text can still
		// reach it; Pressable rejects such an object. With no match at all the result is null.
		return Objects(go => go.name == name).LastOrDefault(go => OnScreen(camera, go.transform.position)) ?? Objects(go => go.name == name).LastOrDefault();
	}

	public static List<GameObject> Objects(Func<GameObject, bool> match)
	{
		return Host.Live().Where(match).ToList();
	}

	private static bool OnScreen(Camera camera, Vector3 position)
	{
		Vector3 p = camera.WorldToScreenPoint(position);
		// z > 0 keeps only points in front of the camera, because a point behind it can still land
		// inside the pixel range.
		return p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= camera.pixelWidth && p.y <= camera.pixelHeight;
	}

	// the object NAME that a press can reach: one that stands on the screen
	private static GameObject Pressable(string name)
	{
		GameObject go = Find(name);
		if (go == null || !OnScreen(Camera.main, go.transform.position)) throw new ArgumentException(name + " is not on the screen");
		return go;
	}

	private static Vector3 ScreenPoint(GameObject go)
	{
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	private static void Frame(Vector3 mouse, bool down, bool up)
	{
		Input.SetMouse(mouse, down, up);
		Host.Frame(FrameTime);
	}

	public static void Tap(string name)
	{
		Vector3 point = ScreenPoint(Pressable(name));
		Frame(point, true, false);
		// Press and release go in separate frames, so the game sees a down edge and then an up
		// edge at the same point.
		Frame(point, false, true);
	}

	public static void Swipe(string name, string direction)
	{
		GameObject go = Pressable(name);
		Quaternion view = Camera.main.transform.rotation;
		// The direction is a unit vector turned by the camera's rotation, so "north" means up on
		// the screen however the camera is turned; the end point lies 1.5 world units from the
		// object.
		Vector3 way = direction == "north" ? Vector3.up : direction == "south" ? -Vector3.up : direction == "east" ? Vector3.right : direction == "west" ? -Vector3.right : throw new ArgumentException("no such direction: " + direction);
		Move(ScreenPoint(go), Camera.main.WorldToScreenPoint(go.transform.position + view * way * 1.5f), 6);
	}

	public static void Drag(string name, string target)
	{
		Move(ScreenPoint(Pressable(name)), ScreenPoint(Pressable(target)), 12);
	}

	private static void Move(Vector3 from, Vector3 to, int frames)
	{
		Frame(from, true, false);
		// With frames = 6, i runs 1..6 and the mouse moves 1/6, 2/6 … 6/6 of the way, so the last
		// move already sits on the target. A swipe therefore takes 8 frames and a drag 14.
		for (int i = 1; i <= frames; i++) Frame(from + (to - from) * ((float)i / frames), false, false);
		Frame(to, false, true);
	}

	public static void Key(KeyCode key)
	{
		Input.PressKey(key);
		// The mouse stays where it is, so this frame carries only the key.
		Frame(Input.mousePosition, false, false);
	}

	public static void Send(string name, string method, string arg)
	{
		GameObject go = Find(name);
		if (go == null) throw new ArgumentException("no such object: " + name);
		go.SendMessage(method, arg);
		Frame(Input.mousePosition, false, false);
	}

	public static string Text(string name)
	{
		GameObject go = Find(name);
		// Throws NullReferenceException if the object has no TextMesh.
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}
}
