/*
 * Empty MonoBehaviour; attaching it adds no behavior.
 */
using UnityEngine;

class SteamManager : MonoBehaviour
{

}
