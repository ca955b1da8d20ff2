/*
 * Animates a screen wipe by rebuilding a flat mesh that folds or unfolds a captured screen image.
 * Fold captures the screen into this object's material via CScreenTexture and raises
 * _OnDoneScreenshot. StartFolding then builds the first mesh, shows the renderer and enters
 * FOLDING. Update advances _Progress over _FoldTime seconds and calls UpdateMesh each frame until
 * progress reaches 1, then hides the renderer and raises _OnCompleted. AnimateProgress instead
 * lets a caller set the progress directly, and EndAnimation hides the result.
 */
using UnityEngine;
using System;

/// <summary>
/// Unfold (<code>FOLD_OUT</code>) or fold (<code>FOLD_IN</code>) the specified <code>_MeshRenderer</code>.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CFoldAnimator : MonoBehaviour, IFUICameraListener {
	private enum EState
	{
        /// <summary>
        /// Nothing been done.
        /// </summary>
		READY,

        /// <summary>
        /// Begin folding/unfolding.
        /// </summary>
		FOLDING
	};

    public event Action _OnCompleted;
    public event Action _OnDoneScreenshot;
	
	public CScreenTexture _ScreenTexture;

    public EAnchor _Anchor;

    /// <summary>
    /// Time for folding animation.
    /// </summary>
    public float _FoldTime;

    /// <summary>
    /// Fold progress.
    /// </summary>
    public float _Progress = 0f;

    public float _Width;
    public float _Height;
	
    public float _VerticalSqueeze;
	
    public float _HorizontalSqueeze;
	
    /// <summary>
    /// This is the number of vertices per row, and UpdateMesh needs at least two because it divides
    /// by _StripeCount - 1.
    /// </summary>
    public int _StripeCount;

	public Color _Shadow;

    private float _ScreenHeight = 1136f;

    protected MeshFilter _MeshFilter;

    /// <summary>
    /// State.
    /// </summary>
    private EState m_state = EState.READY;

    private EFoldDirection _Direction;

    /// <summary>
    /// True when the current main texture was created for this component, so ChangeTexture destroys
    /// it before replacing it.
    /// </summary>
    private bool _GeneratedTexture = false;

    protected void Init() {
        if (_MeshFilter == null) {
            _MeshFilter = GetComponent<MeshFilter>();
        }
    }
    
    private void Start() {
        Init();
    }

    private void Update() {
        // Folding animation serve screen wipe layer
		if (m_state == EState.FOLDING) {
            // A _FoldTime of zero makes the step infinite, which the clamp turns into completion
            // in one frame.
            _Progress = Mathf.Clamp01(_Progress + Time.deltaTime / _FoldTime);
			UpdateMesh();
            if (_Progress >= 1f) {
                m_state = EState.READY;
                renderer.enabled = false;
                if(_OnCompleted != null) _OnCompleted();
            }
		}
	}

    private void UpdateMesh() {
        bool vertical = (_Direction == EFoldDirection.FOLD_OUT || _Direction == EFoldDirection.VERTICAL_OUT);
        // Only fold directions keep progress running forward and the others invert it, so for
        // example _Progress 0.25 gives l_progress 0.75.
        bool fold = (_Direction == EFoldDirection.FOLD_OUT || _Direction == EFoldDirection.HORIZONTAL_IN);
        // Changes short axes sizes from 0 to 100%, with optional CSqueeze
        float l_progress = fold ? _Progress : 1f - _Progress;
        
        Init();
        Mesh l_mesh = _MeshFilter.mesh;
        l_mesh.Clear();

        // Long axis size according to direction
        float l_extent_x = vertical ? _Width / 2f : (_Width / 2f) * (1f - l_progress);
        // Only the folding axis shrinks: in vertical mode, _Height 400 and l_progress 0.25 give
        // l_extent_y 150, and at l_progress 1 the height is zero.
        float l_extent_y = vertical ? (_Height / 2f) * (1f - l_progress) : _Height / 2f;

        Vector3 l_anchor = Vector3.zero;
        // The vertical mesh spans x from 0 to _Width and the horizontal one from 0 to twice
        // l_extent_x, both centred on y 0, so CENTER shifts x back by l_extent_x and TOP_LEFT
        // shifts y down so the top edge sits at 0.
        switch (_Anchor) {
            case EAnchor.CENTER: l_anchor = new Vector3(-l_extent_x, 0f, 0f); break;
            case EAnchor.TOP_LEFT: l_anchor = new Vector3(0f, -l_extent_y, 0f); break;
            case EAnchor.TOP: l_anchor = new Vector3(-l_extent_x, -l_extent_y, 0f); break;
            case EAnchor.TOP_RIGHT: l_anchor = new Vector3(-l_extent_x*2f, -l_extent_y, 0f); break;
            case EAnchor.LEFT: l_anchor = new Vector3(0f, 0f, 0f); break;
            case EAnchor.RIGHT: l_anchor = new Vector3(-l_extent_x*2f, 0f, 0f); break;
            case EAnchor.BOTTOM_LEFT: l_anchor = new Vector3(0f, l_extent_y, 0f); break;
            case EAnchor.BOTTOM: l_anchor = new Vector3(-l_extent_x, l_extent_y, 0f); break;
            case EAnchor.BOTTOM_RIGHT: l_anchor = new Vector3(-l_extent_x*2f, l_extent_y, 0f); break;
        }

        //Init the arrays
        Vector3[] l_vertices = new Vector3[_StripeCount * 3];
        Vector2[] l_uvs = new Vector2[l_vertices.Length];
        
        if (vertical) {
            for (int i = 0; i < _StripeCount; i++) {
                //Getting position from the texture extent
                float l_pos = ((float)i / (_StripeCount - 1)) * _Width;

                // Lerp with t of 1 returns its second argument, pulling the crease toward the
                // centre x: with _VerticalSqueeze 0.5, l_progress 1 and l_extent_x 320, an l_pos
                // of 0 moves to 160.
                float l_squeeze_pos = Mathf.Lerp (l_pos, (l_pos - l_extent_x) * (1f - (1f - _VerticalSqueeze) * l_progress) + l_extent_x, 1);

                // The outer vertices
                l_vertices[i + _StripeCount * 0] = new Vector3 (l_pos, -l_extent_y, 0) + l_anchor;
                l_vertices[i + _StripeCount * 2] = new Vector3 (l_pos, l_extent_y, 0) + l_anchor;

                // The middle vertices
                l_vertices[i + _StripeCount * 1] = new Vector3 (l_squeeze_pos, 0, 0) + l_anchor;
            }
    
            // The UV's
            for (int i = 0; i < _StripeCount; i++) {
                // UVs run from 0 to 1 across the stripes, with the crease row at 0.5 so each half
                // of the image maps to one half of the fold.
                float l_uv = (float)i / (_StripeCount - 1);
                l_uvs[i + _StripeCount * 0] = new Vector2 (l_uv, 0.0f);
                l_uvs[i + _StripeCount * 1] = new Vector2 (l_uv, 0.5f);
                l_uvs[i + _StripeCount * 2] = new Vector2 (l_uv, 1.0f);
            }
        } else {
            //Loop to change the fold position and to squeeze between the two sides
            for (int i = 0; i < _StripeCount; i++) {
                //Getting position from the texture extent
                float l_axis = ((float)i / (_StripeCount - 1)) * _Height - l_extent_y;
            
                //Horizontal Vertices
                float l_squeeze_axis = Mathf.Lerp(l_axis, l_axis * Mathf.Lerp(1f, _HorizontalSqueeze, l_progress), 1);

                //Setting positions
                l_vertices[i + _StripeCount * 0] = new Vector3 (0.0f, l_axis, 0.0f) + l_anchor;
                // The crease sits at l_extent_x with its y scaled toward _HorizontalSqueeze as
                // l_progress grows; at l_progress 1 and a squeeze of 0.5, an edge at y 200 puts
                // the crease at 100.
                l_vertices[i + _StripeCount * 1] = new Vector3 (l_extent_x, l_squeeze_axis, 0.0f) + l_anchor;
                l_vertices[i + _StripeCount * 2] = new Vector3 (l_extent_x * 2, l_axis, 0.0f) + l_anchor;        
            }
        
            //Setting UVs
            for (int i = 0; i < _StripeCount; i++) {
                float l_uv = (float)i / (_StripeCount - 1);
                l_uvs[i + _StripeCount * 0] = new Vector2 (0, l_uv);
                l_uvs[i + _StripeCount * 1] = new Vector2 (0.5f, l_uv);
                l_uvs[i + _StripeCount * 2] = new Vector2 (1, l_uv);        
            }
        }

        //Assign to mesh
        l_mesh.vertices = l_vertices;
        l_mesh.uv = l_uvs;
        
        // The vertex colors
        Color[] l_colors = new Color[l_vertices.Length];
        // Shadow in the middle when folding
        Color l_color_2 = Color.Lerp(Color.white, _Shadow, l_progress);
        // The crease row darkens from white toward _Shadow as l_progress grows, while both edges
        // stay white.
        for (int i = 0; i < _StripeCount; i++)
        {
            l_colors[i + _StripeCount*0] = Color.white;
            l_colors[i + _StripeCount*1] = l_color_2;
            l_colors[i + _StripeCount*2] = Color.white;
        }
        l_mesh.colors = l_colors;
        
        // The triangles indicies
        int[] l_triangles = new int[(_StripeCount - 1) * 4 * 3];
    
        // Each gap between neighbouring stripes gets four triangles, two from row 0 to the crease
        // and two from the crease to row 2, giving (_StripeCount - 1) * 12 indices, so 5 stripes
        // need 48.
        for (int i = 0; i < _StripeCount - 1; i++) {
            l_triangles[i * 4 * 3 + 0] = i + _StripeCount + 1;
            l_triangles[i * 4 * 3 + 1] = i + 1;
            l_triangles[i * 4 * 3 + 2] = i;
            l_triangles[i * 4 * 3 + 3] = i + _StripeCount;
            l_triangles[i * 4 * 3 + 4] = i + _StripeCount + 1;
            l_triangles[i * 4 * 3 + 5] = i;
            l_triangles[i * 4 * 3 + 6] = i + _StripeCount * 2 + 1;
            l_triangles[i * 4 * 3 + 7] = i + _StripeCount + 1;
            l_triangles[i * 4 * 3 + 8] = i + _StripeCount;
            l_triangles[i * 4 * 3 + 9] = i + _StripeCount * 2;
            l_triangles[i * 4 * 3 + 10] = i + _StripeCount * 2 + 1;
            l_triangles[i * 4 * 3 + 11] = i + _StripeCount;
        }
        
        //Assign triangles
        l_mesh.triangles = l_triangles;

        // The normals
        Vector3[] l_normals = new Vector3[l_vertices.Length];
        for (int i = 0; i < l_vertices.Length; i++) {
            // Every normal points along negative z, matching the flat mesh.
            l_normals[i] = -Vector3.forward;
        }
        l_mesh.normals = l_normals;
        
        _MeshFilter.mesh = l_mesh;
    }

    /// <summary>
    /// Load preset screen wipe/transition effect
    /// </summary>
    public void ChangeTexture(Texture2D texture, bool generated) {
        // Only textures flagged as generated are destroyed, so textures passed in with generated
        // false stay alive.
        if(_GeneratedTexture) Destroy(renderer.material.mainTexture);
        _GeneratedTexture = generated;
        renderer.material.mainTexture = texture;
    }

    /// <summary>
    /// Setup fold animation in <code>direction</code>
    /// </summary>
    public void Fold(EFoldDirection direction, float foldHeight, bool animateNow = true) {
        _Direction = direction;
        _Progress = 0f;
        // Stays hidden during the capture and until StartFolding has built a mesh for the new
        // direction.
        renderer.enabled = false;
        // Captures a strip 640 units wide and foldHeight units high, in CScreenTexture's 640-unit
        // coordinate space.
        _ScreenTexture.UpdateTexture(gameObject, new Rect(0f, 0f, 640f, foldHeight));
        if(_OnDoneScreenshot != null) _OnDoneScreenshot();
        if(animateNow) StartFolding();
    }

    /// <summary>
    /// Starts the fold animation.
    /// </summary>
    public void StartFolding() {
        UpdateMesh();
        renderer.enabled = true;
        m_state = EState.FOLDING;
    }
    
    /// <summary>
    /// Determines whether this instance is folding.
    /// </summary>
    /// <returns><c>true</c> if this instance is folding; otherwise, <c>false</c>.</returns>
    public bool Folding() {
        return m_state != EState.READY;
    }

    /// <summary>
    /// Animates the progress of the fold.
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="progress">Progress.</param>
    public void AnimateProgress( EFoldDirection direction, float progress ) {
        renderer.enabled = true;
        _Direction = direction;
        _Progress = progress;
        // Drives the mesh directly without touching m_state, so Update does not advance this
        // progress unless a timed fold is already running.
        UpdateMesh();
    }

    /// <summary>
    /// Ends the fold animation.
    /// </summary>
    public void EndAnimation() {
        renderer.enabled = false;
    }

    public void OnResize() {
        // Gives the height of a 640-unit-wide screen at the current aspect, for example 640 /
        // 0.5625 ≈ 1137.8.
        _ScreenHeight = 640f / Camera.main.aspect;
    }

}
