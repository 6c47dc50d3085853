/*
 * Mutable integer grid point that rounds float and Vector3 inputs to the nearest integer, orders
 * points row by row (Y first, then X) and converts back to a Vector3 with z set to 0. Save writes
 * X then Y, and Load must read them back in that same order.
 */
using UnityEngine;

using System;
using System.IO;

[Serializable]
public class Point2DI : IComparable<Point2DI>
{
	public Point2DI()
	{
		X = 0;
		Y = 0;
	}

	public Point2DI(int a_X, int a_Y) : this()
	{
		X = a_X;
		Y = a_Y;
	}

	public Point2DI(float a_X, float a_Y) : this()
	{
		// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
		X = (int)Math.Round(a_X);
		Y = (int)Math.Round(a_Y);
	}

	public Point2DI(Vector3 a_Pos) : this()
	{
		X = (int)Math.Round(a_Pos.x);
		Y = (int)Math.Round(a_Pos.y);
	}

	public int CompareTo(Point2DI a_Other)
	{
		// Orders by Y, then by X; for example (5,1) comes before (0,2).
		return Y == a_Other.Y ? X - a_Other.X : Y - a_Other.Y;
	}

	public override string ToString()
	{
		return X + " " + Y;
	}

	public bool Equals(Point2DI a_Other)
	{
		// Compares by value; a null argument gives false.
		return a_Other != null && a_Other.X == X && a_Other.Y == Y;
	}


	public double Length()
	{
		var x = (double)X;
		var y = (double)Y;
		return Math.Sqrt(x * x + y * y);
	}

	public void Save(ref BinaryWriter a_Writer)
	{
		a_Writer.Write(X);
		a_Writer.Write(Y);
	}

	public bool Neighbors(Point2DI a_Other)
	{
		// A distance under 1.02 accepts only 0 or 1. The point itself and its four orthogonal
		// neighbours count, but diagonals (about 1.41) do not.
		return (this - a_Other).Length() < 1.02? true: false;
	}

	/// <summary>
	/// Changes this point in place and returns it. Ties go to the X axis, so (2,-2) becomes (1,0),
	/// and (0,0) stays (0,0).
	/// </summary>
	public Point2DI Normalize()
	{
		var absX = Math.Abs(X);
		var absY = Math.Abs(Y);

		if(absY > absX)
		{
			X = 0;
			Y = Math.Sign(Y); 
		}
		else
		{
			Y = 0;
			X = Math.Sign(X);
		}

		return this;
	}

	public void Load(ref BinaryReader a_Reader)
	{
		LoadHelper.Load(ref a_Reader, ref X);
		LoadHelper.Load(ref a_Reader, ref Y);
	}

	public int this[int index]
	{
		// Index 0 selects X; every other index selects Y.
		get { return index == 0 ? X : Y; }
		set { if(index == 0){ X = value; }else{ Y = value; } }
	}

	public static bool operator <(Point2DI a_LHS, Point2DI a_RHS)
	{
		return a_LHS.Y == a_RHS.Y ? a_LHS.X < a_RHS.X : a_LHS.Y < a_RHS.Y;
	}

	public static bool operator >(Point2DI a_LHS, Point2DI a_RHS)
	{
		return a_LHS.Y == a_RHS.Y ? a_LHS.X > a_RHS.X : a_LHS.Y > a_RHS.Y;
	}

	public static Point2DI operator +(Point2DI a_LHS, Point2DI a_RHS)
	{
		return new Point2DI(a_LHS.X + a_RHS.X, a_LHS.Y + a_RHS.Y);
	}

	public static Point2DI operator -(Point2DI a_Target)
	{
		return new Point2DI(-a_Target.X, -a_Target.Y);
	}

	public static Point2DI operator -(Point2DI a_LHS, Point2DI a_RHS)
	{
		return new Point2DI(a_LHS.X - a_RHS.X, a_LHS.Y - a_RHS.Y);
	}

	public static Point2DI operator +(Point2DI a_LHS, Vector3 a_RHS)
	{
		// Mixing with a Vector3 goes through the float constructor, so the sum is rounded and z is
		// ignored; (1,1) plus (0.6,0.4,9) gives (2,1).
		return new Point2DI(a_LHS.X + a_RHS.x, a_LHS.Y + a_RHS.y);
	}

	public static Point2DI operator -(Point2DI a_LHS, Vector3 a_RHS)
	{
		return new Point2DI(a_LHS.X - a_RHS.x, a_LHS.Y - a_RHS.y);
	}

	public static Point2DI operator +(Vector3 a_LHS, Point2DI a_RHS)
	{
		return new Point2DI(a_LHS.x + a_RHS.X, a_LHS.y + a_RHS.Y);
	}

	public static Point2DI operator -(Vector3 a_LHS, Point2DI a_RHS)
	{
		return new Point2DI(a_LHS.x - a_RHS.X, a_LHS.y - a_RHS.Y);
	}

	/// <summary>
	/// Lets a point be passed wherever a Vector3 is expected.
	/// </summary>
	public static implicit operator Vector3(Point2DI a_Point) { return new Vector3(a_Point.X, a_Point.Y, 0); }

	public int X;
	public int Y;
}
