/*
 * Empty UIClass subclass; all its behaviour comes from UIClass.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrency : UIClass {
}
