/*
 * Keeps one shared component that hands out a SQLiteAsync for each database name, so every caller
 * asking for the same name gets the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQLiteManager : MonoBehaviour {
	
	private Dictionary<string, SQLiteAsync> dbs = new Dictionary<string, SQLiteAsync>();
	
	private SQLiteManager(){ }
	
	private static SQLiteManager instance = null;
	
	// 获取异步存取器
	public SQLiteAsync GetSQLiteAsync(string name){
		// An unknown name gets a fresh SQLiteAsync on first request, and later calls return that
		// stored one.
		if(!dbs.ContainsKey(name))
			dbs[name] = new SQLiteAsync();
		return dbs[name];
	}
	
	public static SQLiteManager Instance{
		get{
			// Reuses a scene object named SQLiteManager, creating it or its component only if
			// missing.
			if(instance == null){
				GameObject gObj = GameObject.Find("SQLiteManager");
				if(gObj == null)
					gObj = new GameObject("SQLiteManager");
				
				instance = gObj.GetComponent<SQLiteManager>();
				if(instance == null)
					instance = gObj.AddComponent<SQLiteManager>();
			}
			return instance;
		}
	}

	void Start () {
	
	}

}
