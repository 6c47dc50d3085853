/*
 * An IOccupier whose constructor fixes its type to EType.StaticTransparent, with no other
 * behaviour.
 */
using UnityEngine;

public class StaticTransparentOccupier : IOccupier 
{

	public StaticTransparentOccupier() : base(IOccupier.EType.StaticTransparent)
	{
		
	}
}
