/*
 * Hands the game's state to an Android Java plugin when the app pauses and reads the plugin's
 * report back on resume. StartPause(true) passes the values to startService. StartPause(false)
 * calls stopService, parses its comma-separated reply into the public fields and only then sets
 * isSetBackParamater, which stays false from the pause until that point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationManager : SMonoBehaviour<NotificationManager> {

	private static AndroidJavaObject m_plugin;
	private static GameObject m_instance;

	public int[] weaponNum;
	public decimal _prod;
	public decimal _sumprod;
	public decimal _maxprod;
	public float _energy;
	public double background_interval;
	public bool isSetBackParamater;
	public List<string> log = new List<string>();

	public void Awake () {

		m_instance = gameObject;
		m_plugin = new AndroidJavaObject ("com.brarador.androidnotification.BraradorNotification");
		if(m_plugin == null) Debug.Log ("miss notification!");
	}		

	public static string msg = string.Empty;
	public void StartPause(bool status, int[] have, 
	                       int interval, decimal maxprod, decimal speed, decimal prod, float energy, float damage, bool isTwoParamater,
	                       string[] enemyInfo = null, string[] message = null){
		if (status) {
			Debug.Log ("Device: applicationWillResignActive or onPause");

			// The decimal amounts are sent to the plugin as doubles.
			double _maxprod = (double)maxprod;
			double _speed = (double)speed;
			double _prod = (double)prod;
			isSetBackParamater = false;

			// message is iterated without a check, so a pausing caller must pass it despite its
			// null default.
			foreach(string bf_msg in message){
				Debug.Log(bf_msg);
			}

			Debug.Log(string.Empty + _maxprod + ","+_speed + "," + _prod + "," + energy + "," + damage);

			m_plugin.Call("startService",
			              have,
			              interval,
			              _maxprod, 
			              _speed, 
			              _prod, 
			              energy, 
			              damage,
			              isTwoParamater,
			              enemyInfo,
			              message);
		}
		else{
			Debug.Log ("Device: applicationDidBecomeActive or onResume");

			msg = m_plugin.Call<string>("stopService");

			Debug.Log ("Device: msg: " + msg);
			// The fields are seconds away, weapon counts joined by '|', prod, sumprod, maxprod and
			// energy, then any log entries from index 6. At least six fields are needed.
			string[] splitMessage = msg.Split(","[0]);

			background_interval = double.Parse(splitMessage[0]);

			// weaponNum must already be long enough. For example, "3|0|5" overwrites entries 0 to
			// 2 and leaves any later ones as they were.
			string[] backIntMessage = splitMessage[1].Split("|"[0]);
			for(int i = 0; i < backIntMessage.Length; i++){
				weaponNum[i] = Int32.Parse(backIntMessage[i]);
			}

			// Rounds to one decimal by formatting with N1 and parsing back, so 12.36 gives 12.4.
			_prod = decimal.Parse (double.Parse(splitMessage[2]).ToString ("N1"));

			_sumprod = decimal.Parse (double.Parse(splitMessage[3]).ToString ("N1"));

			_maxprod = decimal.Parse (double.Parse(splitMessage[4]).ToString ("N1"));

			_energy = float.Parse(splitMessage[5]);

			log.Clear();
			//log is after 5
			if(splitMessage.Length > 6)
			{
				for(int i = 6; i < splitMessage.Length; i++){
					log.Add(splitMessage[i]);
				}
			}

			isSetBackParamater = true;
		}
	}


}
