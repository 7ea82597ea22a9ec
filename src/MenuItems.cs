/*
 * An empty component; attaching it to an object adds no behaviour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class MenuItems : MonoBehaviour
{
}
