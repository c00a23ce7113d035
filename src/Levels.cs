/*
 * Names five levels in an enum whose values run from 0 to 4.
 */
using UnityEngine;

public class Levels {

	public enum Level
	{
		Airport,
		Desert,
		RuinedCity,
		TheHell,
		Island
	};

}
