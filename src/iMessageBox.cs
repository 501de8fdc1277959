/*
 * Contract for receiving a message box's type, result and GameObject.
 */
using UnityEngine;

public interface iMessageBox
{
    void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go);
}
