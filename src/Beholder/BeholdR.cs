/*
 * Declares a memberless Unity component that needs a Camera and also runs in the editor.
 */
using UnityEngine;

namespace Beholder
{
    /// <summary>
    /// Adding this component makes Unity add a Camera if one is missing.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class BeholdR : MonoBehaviour
    {

    }
}
