/*
 * Contract for objects reporting whether they have settled; VertexAnimator implements it.
 */
using UnityEngine;

interface IIsResolved
{
	bool IsResolved();
};
