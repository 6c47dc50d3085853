/*
 * An empty MonoBehaviour that declares no fields, messages or behaviour.
 */
using UnityEngine;

public class PlaySoundOnEnter : MonoBehaviour
{
}
