/*
 * Describes one load request: its kind plus either an ID or a name, with the other set to zero or
 * empty.
 */
using System;

using UnityEngine;


public struct LevelAdditiveData
{
	public LevelAdditiveType Type;
	public int ID;
	public string Name;

	public LevelAdditiveData (LevelAdditiveType _type, int _id)
	{
		Type = _type;
		ID = _id;
		Name = string.Empty;
	}

	public LevelAdditiveData (LevelAdditiveType _type, string _name)
	{
		Type = _type;
		ID = 0;
		Name = _name;
	}
}
