// Stand-in for the Android notification plugin class com.brarador.androidnotification.BraradorNotification,
// reached through AndroidJavaObject: a background service that keeps the game going while the app is away
// (production, energy, enemies that come by) and reports the result when the app comes back.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BraradorNotification
{
	public const string ClassName = "com.brarador.androidnotification.BraradorNotification";

	// The clock the service reads; tests may replace it to move time.
	public static Func<DateTime> Now = () => DateTime.UtcNow;

	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static readonly System.Random random = new System.Random ();

	DateTime start;
	bool running;
	int[] have = new int[0];
	int interval;
	double maxprod;
	double speed;
	double prod;
	float energy;
	float damage;
	bool two;
	string[] enemyInfo = new string[0];

	public static void Register ()
	{
		Engine.RegisterJava (ClassName, new BraradorNotification ());
	}

	public void startService (int[] have, int interval, double maxprod, double speed, double prod, float energy, float damage, bool two, string[] enemyInfo, string[] message)
	{
		start = Now ();
		running = true;
		this.have = have;
		this.interval = interval;
		this.maxprod = maxprod;
		this.speed = speed;
		this.prod = prod;
		this.energy = energy;
		this.damage = damage;
		this.two = two;
		this.enemyInfo = enemyInfo;
		Debug.Log ("[BraradorNotification] startService interval: " + interval + ", prod: " + F (prod) + ", speed: " + F (speed));
	}

	// Returns "seconds,h1|h2…,prod,sumprod,maxprod,energy[,log…]" for the time since startService.
	// Without a running service it reports no time away and the values it last held.
	public string stopService ()
	{
		long seconds = running ? (long)Math.Floor ((Now () - start).TotalSeconds) : 0;
		running = false;
		double sumprod = 0;
		List<string> log = new List<string> ();

		long steps = interval > 0 ? seconds / interval : 0;
		for (long i = 0; i < steps; i++) {
			sumprod += Pass (interval);
			if (enemyInfo.Length > 0) {
				log.Add (Enemy (enemyInfo [Draw ()]));
			}
		}
		sumprod += Pass (seconds - steps * interval);

		string[] h = new string[have.Length];
		for (int i = 0; i < have.Length; i++) {
			h [i] = have [i].ToString (Inv);
		}
		string result = seconds.ToString (Inv) + "," + string.Join ("|", h) + "," + F (prod) + "," + F (sumprod) + "," + F (maxprod) + "," + F (energy);
		foreach (string l in log) {
			result += "," + l;
		}
		Debug.Log ("[BraradorNotification] stopService " + result);
		return result;
	}

	// Production and energy loss over t seconds; returns the production.
	double Pass (long t)
	{
		double add = speed * t;
		prod += add;
		maxprod = Math.Max (maxprod, prod);
		if (two) {
			energy = Math.Max (0f, energy - damage * t);
		}
		return add;
	}

	// Index of an enemy drawn by the weight in its last field (column 6 of tableEnemy; 1 when empty).
	int Draw ()
	{
		double[] weights = new double[enemyInfo.Length];
		double total = 0;
		for (int i = 0; i < enemyInfo.Length; i++) {
			string[] f = enemyInfo [i].Split (',');
			double w;
			if (f.Length < 4 || !double.TryParse (f [3], NumberStyles.Float, Inv, out w)) {
				w = 1;
			}
			weights [i] = w;
			total += w;
		}
		double r = random.NextDouble () * total;
		for (int i = 0; i < weights.Length; i++) {
			if (r < weights [i]) {
				return i;
			}
			r -= weights [i];
		}
		return weights.Length - 1;
	}

	// The enemy finds no fight, runs away and takes its share: "n|damage destroy|0".
	string Enemy (string info)
	{
		string[] f = info.Split (',');
		string[] percent = f [1].Split (' ');
		double destroy = double.Parse (percent [1], Inv) / 100 * prod;
		prod -= destroy;
		float hurt = 0;
		if (two) {
			hurt = float.Parse (percent [0], Inv) / 100 * energy;
			energy = Math.Max (0f, energy - hurt);
		}
		return f [0] + "|" + F (hurt) + " " + F (destroy) + "|0";
	}

	static string F (double d)
	{
		return d.ToString ("0.####", Inv);
	}
}
