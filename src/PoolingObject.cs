/*
 * MonoBehaviour that lets a game object carry its PoolingObjectInfo record in poi.
 */
using UnityEngine;

public class PoolingObject : MonoBehaviour
{
	public PoolingObjectInfo poi;
}
