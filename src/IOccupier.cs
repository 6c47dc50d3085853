using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Something that covers cells of the grid. The shape holds offsets from the object's own cell,
/// (0,0) first.
/// </summary>
public class IOccupier : MonoBehaviour
{
	public enum EType { Static, StaticTransparent, Snake };

	public List<Point2DI> m_Shape = new List<Point2DI> { new Point2DI() };

	EType m_Type;

	public IOccupier(EType a_Type)
	{
		m_Type = a_Type;
	}

	public static List<Point2DI> GetShape(GameObject a_GO)
	{
		return a_GO.GetComponent<IOccupier>().m_Shape;
	}

	/// <summary>
	/// Whether a_GO may not enter a cell of this occupier. Transparent ones never block.
	/// </summary>
	public virtual bool Blocks(GameObject a_GO)
	{
		return m_Type != EType.StaticTransparent;
	}
}
