/*
 * An IOccupier whose constructor fixes its type to EType.Static.
 */
using UnityEngine;

public class StaticOccupier : IOccupier 
{

	public StaticOccupier() : base(IOccupier.EType.Static)
	{
		
	}
}
