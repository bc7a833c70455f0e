/*
 * Represents one point on a track centreline with a width, linked forward through next and
 * backward through prev. CalculateTransform turns the node to face the average of its incoming and
 * outgoing directions, so its right axis spans the track. It runs every frame while the node is
 * selected in the editor's Edit state, and again on each gizmo draw. Gizmos and DebugRender draw
 * the cross-section and the edges to the next node from that width and right axis.
 */
using UnityEngine;

public class TrackNode : DebugRenderObj
{
	/// <summary>
	/// Full track width; each edge lies half of it along the right axis, so 10 gives 5 on either
	/// side.
	/// </summary>
	public float width = 10.0F;
	public TrackNode next = null;
	/// <summary>
	/// When null, the incoming direction falls back to the node's own forward.
	/// </summary>
	internal TrackNode prev;
	public ReplayCamera replayCamera = null;
	
	private TrackEditorLogic trackEditorLogic;
	
	static public Color NodeColor = new Color(0.1f, 0.2f, 0.8f);
	static public Color TrackColor = new Color(0.8f, 0.1f, 0.2f);
	static public Color CenterColor = new Color(1.0f, 0.4f, 0.0f);

    /// <summary>
    /// Shared switch for all nodes; DebugRender draws nothing while it is false.
    /// </summary>
    static public bool RenderLogicTrack = false;
	
	public Vector3 LeftPos
	{
		get { return transform.position - 0.5f * width * transform.right; }
	}
	
	public Vector3 RightPos
	{
		get { return transform.position + 0.5f * width * transform.right; }
	}
	
	void Awake()
	{
		trackEditorLogic = FindObjectOfType(typeof(TrackEditorLogic)) as TrackEditorLogic;
	}
	
	void Update()
	{
		if(trackEditorLogic != null && trackEditorLogic.State == TrackEditorLogic.States.Edit
		   && trackEditorLogic.SelectedObj == gameObject)
		{
			CalculateTransform();
		}
	}

    void OnDrawGizmos()
    {
        Gizmos.color = NodeColor;
        Gizmos.DrawCube(transform.position, new Vector3(2.0F, 2.0f, 2.0f));

        // Orientation is recomputed before drawing so the edge lines follow the current neighbour
        // positions.
        CalculateTransform();

        Gizmos.color = TrackColor;
        Gizmos.DrawLine(transform.position, transform.position + 0.5F * width * transform.right);
        Gizmos.DrawLine(transform.position, transform.position - 0.5F * width * transform.right);

        if (next != null)
        {
            Gizmos.color = CenterColor;
            Gizmos.DrawLine(transform.position, next.transform.position);

            Gizmos.color = TrackColor;
            Gizmos.DrawLine(transform.position + 0.5f * width * transform.right, 
                            next.transform.position + 0.5f * next.width * next.transform.right);
            Gizmos.DrawLine(transform.position - 0.5f * width * transform.right, 
                            next.transform.position - 0.5f * next.width * next.transform.right);
        }
    }

    public override void DebugRender()
    {
        if (RenderLogicTrack)
        {
            DrawHelper.DrawLine(transform.position, transform.position + 0.5F * width * transform.right, TrackColor);
            DrawHelper.DrawLine(transform.position, transform.position - 0.5F * width * transform.right, TrackColor);
        }

        if (RenderLogicTrack)
        {
            if (next != null)
            {
                DrawHelper.DrawLine(transform.position, next.transform.position, CenterColor);

                DrawHelper.DrawLine(transform.position + 0.5f * width * transform.right, 
                                    next.transform.position + 0.5f * next.width * next.transform.right, TrackColor);
                DrawHelper.DrawLine(transform.position - 0.5f * width * transform.right, 
                                    next.transform.position - 0.5f * next.width * next.transform.right, TrackColor);
            }
        }
    }
	
	public void CalculateTransform()
	{
		Vector3 v1 = transform.forward;
		
		if(prev != null)
		{
			v1 = transform.position - prev.transform.position;
			v1.Normalize();
		}
		
		Vector3 v2 = transform.forward;
		
		if(next != null)
		{
			v2 = next.transform.position - transform.position;
			v2.Normalize();
		}
		
		// Averages the incoming and outgoing directions; e.g. prev at (0,0,0), this node at
		// (10,0,0) and next at (10,0,10) give v1 (1,0,0), v2 (0,0,1) and look about (0.71,0,0.71),
		// which bisects the 90 degree corner.
		Vector3 look = 0.5f*(v1+v2);
		
		// When the path doubles back, the two directions cancel and the node keeps its current
		// facing.
		if(look.sqrMagnitude > 0.00001f)
		{
			look.Normalize();
		}
		else
		{
			look = transform.forward;
		}
		
		// LookAt also sets the right axis used by LeftPos, RightPos and the drawing code.
		transform.LookAt(transform.position+look);
	}
}
