/*
 * Base for components that draw debug output by overriding DebugRender.
 */
using UnityEngine;

public abstract class DebugRenderObj : MonoBehaviour 
{
    public abstract void DebugRender();
};
