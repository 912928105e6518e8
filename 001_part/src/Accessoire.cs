/*
 * Snaps an accessory object onto the nearest suitable support or shelf among the modules in
 * StaticDatas.moduleList, checks whether its resulting spot is valid, and drives its selection
 * highlight. Each frame, Update re-snaps through Place when the transform moved while no support
 * is held, then re-checks placement, rolls back to the last valid position when needed, refreshes
 * the target flag and updates the glow. Place detaches the object and lets GetNearestSupport and
 * LookingForMinDistance choose _support. It then either hands off to PlaceOnAngle, positions the
 * object against the support and parents it there, or leaves it loose against a wall.
 * CheckWellPlaced combines a wall-bounds test with overlap tests built from
 * CompatibilityWithModule and its distance helpers. The fields _support, _wellPlaced, _justPlaced
 * and the last-good-position snapshots carry state between these calls and across frames.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manage Accessoire
/// </summary>
public class Accessoire : _ModuleData, IDependantObject
{
	/// <summary>
	/// Also decides which supports are candidates in GetNearestSupport (IsVertical must match) and
	/// which metric Distance, Seuil and DistanceMin use.
	/// </summary>
	public bool _vertical; //True if the accessoire can used the vertical support, else false

    /// <summary>
    /// Written by CheckWellPlaced and forced to false by the loose-placement branches of Place and
    /// PlaceOnAngle; GlowManager, CheckTarget and KeepGoodPosition read it through WellPlaced.
    /// </summary>
    public bool _wellPlaced; //True if it's well placed, else false

    /// <summary>
    /// Base snapping tolerance; Seuil adds half-sizes of the accessory and its support to it.
    /// </summary>
    private float _seuil = 0.1f;

	/// <summary>
	/// Kept in sync with StaticDatas.target by CheckTarget. Update reads it before CheckTarget
	/// runs, so at that point it still reflects the previous frame.
	/// </summary>
	public bool _IsTarget;

    public bool _wall1;

	private List<GameObject> _collisionsList = new List<GameObject> ();

	public static int _ChangedCallerId;

	/// <summary>
	/// Support GameObject chosen by LookingForMinDistance. It is kept between calls, including
	/// after a loose placement, and becomes the transform parent when the accessory snaps.
	/// </summary>
	protected GameObject _support = null;

	/// <summary>
	/// Reused raycast result from PlaceOnAngle.
	/// </summary>
	private RaycastHit _hit;

    /// <summary>
    /// World position of the root while well placed; Vector3.zero means no snapshot exists, and
    /// KeepGoodPosition resets it to that value once the object is unparented.
    /// </summary>
    private Vector3 _lastGoodPos;
    /// <summary>
    /// Local position of the accessory under its support at the last valid moment, restored by
    /// KeepGoodPosition.
    /// </summary>
    private Vector3 _lastLocalGoodPos;
    /// <summary>
    /// Local position of the support itself at the last valid moment, restored together with the
    /// accessory.
    /// </summary>
    private Vector3 _lastLocalSupportGoodPos;
    private Vector3 _lastRootGoodPosition;

    /// <summary>
    /// Set when Place ran in this frame's hasChanged branch, so that Update does not run
    /// CheckWellPlaced a second time; it is consumed on the next pass.
    /// </summary>
    private bool _justPlaced;

    /// <summary>
    /// Whether this object or its parent module was selected on the previous frame.
    /// KeepGoodPosition reads it before Update refreshes it, so a rollback happens only after a
    /// selection ends.
    /// </summary>
    private bool _wasSelected;

	#region Unity Methods
	/// <summary>
	/// Initialize all objects
	/// </summary>
	void Start ()
	{
        // Gives every child renderer the Color material.
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material = this.Color;
        }
        // Kinematic, so physics never moves the body; while it stays kinematic, useGravity has no
        // effect.
        Rigidbody rb = gameObject.AddComponent<Rigidbody> ();
        rb.isKinematic = true;
        rb.useGravity = true;
    }

	protected override void Update ()
	{
        // Objects tagged KeepColor are re-tinted while they are well placed and not the current
        // target.
        if(tag == "KeepColor" && !IsTarget() && WellPlaced)
        {
            Colorize();
        }
        // Unity sets hasChanged whenever the transform is modified. Re-snapping happens only while
        // no support is held, and the flag is cleared afterwards so that one move triggers one
        // re-snap.
        if (transform.hasChanged)
        {
            if(_support == null)
            {
                this.Place(transform.position);
                CheckWellPlaced();
                _justPlaced = true;
            }
            transform.hasChanged = false;
        }
        // In the frame Place already ran, CheckWellPlaced is skipped and the flag is consumed
        // instead.
        if (!_justPlaced)
        {
            CheckWellPlaced();
        }
        else
        {
            _justPlaced = false;
        }
        // Order matters: KeepGoodPosition needs the previous frame's _wasSelected, which is
        // refreshed only afterwards.
        KeepGoodPosition();
        _wasSelected = ParentIsTarget() || _IsTarget;
        CheckTarget();
        GlowManager ();
	}
    #endregion

    #region Check Methods

    /// <summary>
    /// True when this object is parented and its root's ModuleID ID equals the ID of the nearest
    /// ModuleID on or above StaticDatas.target, meaning the module carrying the accessory is
    /// selected.
    /// </summary>
    public bool ParentIsTarget()
    {
        if (transform.parent != null && StaticDatas.target != null && transform.root.GetComponent<ModuleID>() != null && transform.root.GetComponent<ModuleID>().ID == StaticDatas.target.GetComponentInParent<ModuleID>().ID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Being parented is required, so a loose accessory is never well placed, whatever the
    /// collision tests return.
    /// </summary>
    public void CheckWellPlaced()
    {
        bool collisionWithOutsideWall = this.checkOutside();

        bool collisionWithInisdeObejct = this.checkInside();

        _wellPlaced = transform.parent != null && !(collisionWithOutsideWall || collisionWithInisdeObejct);
    }

    /// <summary>
    /// Has three cases. While well placed and parented, it snapshots positions. When the accessory
    /// is no longer well placed, was selected last frame and is no longer selected, it restores the
    /// snapshot and snaps again. Once unparented, it clears the snapshot.
    /// </summary>
    public void KeepGoodPosition()
    {
        // A zero snapshot means there is nothing to roll back to.
        bool goodPosCheck = (this._lastGoodPos != Vector3.zero);
        bool isParented = (transform.parent != null);
        if (WellPlaced && isParented)
        {
            _lastGoodPos = transform.root.position;
            _lastLocalGoodPos = transform.localPosition;
            _lastLocalSupportGoodPos = _support.transform.localPosition;
        }
        else if (goodPosCheck && !WellPlaced && _wasSelected && !ParentIsTarget() && !_IsTarget && isParented)
        {
            // A horizontal accessory on a support whose root is tagged extension gets only its
            // root position back, then re-snaps from its current world position.
            if (_support.transform.root.tag == "extension" && !_vertical)
            {
                Debug.Log("EXTENSION");
                transform.root.position = _lastGoodPos;
                Place(transform.position);
            }
            else
            {
                // Root, accessory and support are restored in that order, and Place then
                // recomputes the snap from the restored position.
                transform.root.position = _lastGoodPos;
                transform.localPosition = _lastLocalGoodPos;
                _support.transform.localPosition = _lastLocalSupportGoodPos;
                Place(transform.position);
            }
        }
        else if (!isParented)
        {
            _lastGoodPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Returns true when the accessory overlaps any module in StaticDatas.moduleList, any Support
    /// in its own root hierarchy, or any Obstacle-tagged object found from its root. Empty lists
    /// count as no collision.
    /// </summary>
    public bool checkInside()
    {
        Support[] supports = this.transform.root.GetComponentsInChildren<Support>();

        List<GameObject> supportList = new List<GameObject>();
        foreach (Support s in supports)
        {
            supportList.Add(s.gameObject);
        }

        List<GameObject> obstacleList = StaticDatas.FindGameObjectsInRootChildWithTag(this.gameObject, "Obstacle");

        bool collisionsWithTheLastModule = !this.CompatibilityWithModules(StaticDatas.moduleList);

        bool collisionsWithSupportList = !this.CompatibilityWithModules(supportList);

        bool collisionsWithObstacles = !this.CompatibilityWithModules(obstacleList);

        return collisionsWithSupportList || collisionsWithTheLastModule || collisionsWithObstacles;
    }

    /// <summary>
    /// Compares the accessory's depth extent against the wall bounds. The limit used is the second
    /// entry of wall1 or wall2, divided by 1000.
    /// </summary>
    public bool checkOutside()
    {
        Vector3 pos = this.transform.position;

        if (_support != null)
        {
            // A support root with yaw 270 is the Wall1 case, and z must stay between
            // -wall1[1]/1000 and 0. For example, with DepthMeter 0.4 and pos.z -0.1, the check
            // gives -0.1 + 0.2 = 0.1 > 0, so the accessory is outside.
            if (_support.transform.root.eulerAngles.y == 270)
            {
                if (pos.z + DepthMeter / 2 > 0)
                {
                    return true;
                }
                else if (pos.z - DepthMeter / 2 < -StaticDatas.wall1[1] / 1000)
                {
                    return true;
                }
            }
            else
            {
                // In the other orientation, x must stay between 0 and wall2[1]/1000 once half the
                // depth is added on each side.
                if (pos.x - DepthMeter / 2 < 0)
                {
                    return true;
                }
                else if (pos.x + DepthMeter / 2 > StaticDatas.wall2[1] / 1000)
                {
                    return true;
                }
            }
        }
        // Without a support, the wall test always passes.
        return false;
    }

    #endregion

    #region Getters and Setters
    /// <summary>
    /// Looks up the ModuleID component on every access.
    /// </summary>
    public ModuleID ID
	{
		get { return this.GetComponent<ModuleID> (); }
    }

    /// <summary>
    /// Return whether the accessoire is well placed
    /// </summary>
    /// <returns>True if well placed, else False</returns>
    public bool WellPlaced
	{
		get { return _wellPlaced; }
    }

    /// <summary>
    /// Snapping used when the support's root is tagged Angle. The ray comes from
    /// Input.mousePosition against StaticDatas.wallMask, while the mousePosition argument provides
    /// the height and the GoodDistance test. If the ray hits nothing tagged 1wall or 2walls, the
    /// object is left untouched.
    /// </summary>
    public void PlaceOnAngle(Vector3 mousePosition)
    {
        // Horizontal (x, z) distance from the accessory's current centre to the support.
        float dist = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(_support.transform.position.x, _support.transform.position.z));
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, float.MaxValue, StaticDatas.wallMask);
        if (_hit.transform != null && (_hit.transform.gameObject.tag == "1wall" || _hit.transform.gameObject.tag == "2walls"))
        {
            float supportWidth = _support.GetComponent<_ModuleData>().WidthMeter;
            float supportHeight = _support.GetComponent<_ModuleData>().HeightMeter;
            float supportDepth = _support.GetComponent<_ModuleData>().DepthMeter;
            // The normal snap requires the support to be within Seuil along the wall and within
            // 0.35 horizontally.
            if (_support != null && GoodDistance(_support.GetComponent<_ModuleData>(), mousePosition) && dist <= 0.35)
            {
                if (_hit.transform.gameObject.tag == "1wall")
                {
                    // On the single-wall case, a support whose parent has yaw 0 is skipped with no
                    // change. The int cast truncates, so for example 0.4 degrees also counts as 0.
                    if ((int)_support.transform.parent.eulerAngles.y == 0)
                    {
                        return;
                    }
                    if (_vertical && _support.GetComponent<Support>().IsVertical)
                    {
                        // The height is clamped so the accessory fits on the support. For example,
                        // supportHeight 2.0 and HeightMeter 0.3 give a range of 0.15 to 1.85, so a
                        // mouse y of 1.9 becomes 1.85.
                        if (mousePosition.y > supportHeight - HeightMeter / 2)
                        {
                            mousePosition.y = supportHeight - HeightMeter / 2;
                        }
                        else if (mousePosition.y < 0 + HeightMeter / 2)
                        {
                            mousePosition.y = HeightMeter / 2;
                        }
                        // A right-side support keeps normal scale; the left side mirrors the
                        // object through scale x = -1.
                        if (_support.GetComponent<Support>().Right)
                        {
                            transform.position = new Vector3((WidthMeter + supportWidth) / 2 + _support.transform.position.x, mousePosition.y, DepthMeter / 2 + _support.transform.position.z);
                            transform.localScale = Vector3.one;
                        }
                        else
                        {
                            transform.position = new Vector3((WidthMeter + supportWidth) / 2 + _support.transform.position.x, mousePosition.y, -DepthMeter / 2 + _support.transform.position.z);
                            transform.localScale = new Vector3(-1, 1, 1);
                        }
                    }
                    else if (!_vertical && !_support.GetComponent<Support>().IsVertical)
                    {
                        // Hangs a horizontal accessory under the support: the offset
                        // -HeightMeter/2 - supportHeight/2 puts its top against the support's
                        // bottom. For example, a support 0.02 high and an accessory 0.3 high give
                        // -0.16.
                        transform.position = _support.transform.position + new Vector3(DepthMeter / 2, -HeightMeter / 2 - supportHeight / 2, 0);
                    }
                }
                else if (_hit.transform.gameObject.tag == "2walls")
                {
                    if (_vertical && _support.GetComponent<Support>().IsVertical)
                    {
                        if (mousePosition.y > supportHeight - HeightMeter / 2)
                        {
                            mousePosition.y = supportHeight - HeightMeter / 2;
                        }
                        else if (mousePosition.y < 0 + HeightMeter / 2)
                        {
                            mousePosition.y = HeightMeter / 2;
                        }
                        if (_support.GetComponent<Support>().Right)
                        {
                            transform.position = new Vector3(DepthMeter / 2 + _support.transform.position.x, mousePosition.y, -WidthMeter / 2 + _support.transform.position.z);
                            transform.localScale = Vector3.one;
                        }
                        else
                        {
                            transform.position = new Vector3(-DepthMeter / 2 + _support.transform.position.x, mousePosition.y, -WidthMeter / 2 + _support.transform.position.z);
                            transform.localScale = new Vector3(-1, 1, 1);
                        }
                    }
                    else if (!_vertical && !_support.GetComponent<Support>().IsVertical)
                    {
                        // Angle-tagged supports offset the accessory along -z by half its depth
                        // instead of along +x.
                        if (_support.tag != "Angle")
                        {
                            transform.position = _support.transform.position + new Vector3(DepthMeter / 2, -HeightMeter / 2 - supportHeight / 2, 0);
                        }
                        else
                        {
                            transform.position = _support.transform.position + new Vector3(0, -HeightMeter / 2 - supportHeight / 2, -DepthMeter / 2);
                        }
                    }
                }

                // The world position is computed first, and parenting afterwards keeps it.
                // CheckWellPlaced then runs, and finally the top is clamped to the support height.
                transform.parent = _support.transform;
                CheckWellPlaced();
                // For example, Support.HeightMeter 2.0, HeightMeter 0.3 and y 1.9 give a top of
                // 2.05 > 2, so y becomes 1.85.
                if (_vertical && transform.position.y + HeightMeter / 2 > _support.GetComponent<Support>().HeightMeter)
                {
                    transform.position = new Vector3(transform.position.x, _support.GetComponent<Support>().HeightMeter - HeightMeter / 2, transform.position.z);
                }
                // Tells the next Update not to repeat CheckWellPlaced.
                _justPlaced = true;
            }
            else if (_support.tag == "Angle" && _support.transform.root.eulerAngles.y == 0 && dist <= 0.9)
            {
                if (_vertical && _support.GetComponent<Support>().Right)
                {
                    transform.position = new Vector3(-(WidthMeter + supportWidth) / 2 + _support.transform.position.x, mousePosition.y, DepthMeter / 2 + _support.transform.position.z);
                    transform.eulerAngles = new Vector3(0, -90, 0);
                    transform.localScale = Vector3.one;
                }
                else if (!_vertical)
                {
                    transform.position = _support.transform.position + new Vector3(DepthMeter / 2, -HeightMeter / 2 - supportHeight / 2, 0);
                }

                transform.parent = _support.transform;
                CheckWellPlaced();
                if (_vertical && transform.position.y + HeightMeter / 2 > _support.GetComponent<Support>().HeightMeter)
                {
                    transform.position = new Vector3(transform.position.x, _support.GetComponent<Support>().HeightMeter - HeightMeter / 2, transform.position.z);
                }
                _justPlaced = true;
            }
            else
            {
                // Otherwise the accessory is detached and marked invalid. _support keeps its
                // value.
                transform.localScale = Vector3.one;
                transform.parent = null;
                _wellPlaced = false;
            }
        }
    }

    /// <summary>
    /// Compute the placement of the acccessoire
    /// </summary>
    public void Place(Vector3 mousePosition)
	{
        float dist;
        if (transform.parent != null)
        {
            // Detaching first makes Wall1 use the accessory's own yaw while GetNearestSupport
            // measures distances, and lets KeepGoodPosition see an unparented object if no snap
            // follows.
            transform.parent = null;
        }
        dist = GetNearestSupport();
		// Supports under an Angle root are handled entirely by PlaceOnAngle.
		if (_support != null && ((_support.transform.root.tag) == "Angle"))
		{
            PlaceOnAngle(mousePosition);
		}
		else if (_support != null && GoodDistance (_support.GetComponent<_ModuleData>(), mousePosition) || dist <= Seuil && !_vertical)
		{
			float supportWidth = _support.GetComponent<_ModuleData> ().WidthMeter;
			float supportHeight = _support.GetComponent<_ModuleData> ().HeightMeter;
			float supportDepth = _support.GetComponent<_ModuleData> ().DepthMeter;
            // Root yaw 270 is the Wall1 orientation. A vertical accessory sits half the support
            // depth out along x and half its own depth along z, on the side given by Right.
            if (_support.transform.root.transform.eulerAngles.y == 270)
            {
                if (_vertical)
                {
                    if (mousePosition.y > supportHeight - HeightMeter / 2)
                    {
                        mousePosition.y = supportHeight - HeightMeter / 2;
                    }
                    else if (mousePosition.y < 0 + HeightMeter / 2)
                    {
                        mousePosition.y = HeightMeter / 2;
                    }
                    if (_support.GetComponent<Support>().Right)
                    {
                        transform.position = new Vector3(supportDepth / 2 + _support.transform.position.x, mousePosition.y, DepthMeter / 2 + _support.transform.position.z);
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        transform.position = new Vector3(supportDepth / 2 + _support.transform.position.x, mousePosition.y, -DepthMeter / 2 + _support.transform.position.z);
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    // The implicit Unity object-to-bool conversion is true when the component is a
                    // PlancheData. A shelf gets the accessory centred underneath, while other
                    // supports shift it by half its depth.
                    if (_support.GetComponent<_ModuleData>() as PlancheData)
                    {
                        transform.position = _support.transform.position + new Vector3(0, -HeightMeter / 2 - supportHeight / 2, 0);
                    }
                    else
                    {
                        transform.position = _support.transform.position + new Vector3(DepthMeter / 2, -HeightMeter / 2 - supportHeight / 2, 0);
                    }
                }
            }
            else
            {
                // On the other wall, the axes swap: x is offset by half the accessory depth
                // according to Right, and z by minus half the support depth.
                if (_vertical)
                {
                    if (mousePosition.y > supportHeight - HeightMeter / 2)
                    {
                        mousePosition.y = supportHeight - HeightMeter / 2;
                    }
                    else if (mousePosition.y < 0 + HeightMeter / 2)
                    {
                        mousePosition.y = HeightMeter / 2;
                    }
                    if (_support.GetComponent<Support>().Right)
                    {
                        transform.position = new Vector3(DepthMeter / 2 + _support.transform.position.x, mousePosition.y, -supportDepth / 2 + _support.transform.position.z);
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        transform.position = new Vector3(-DepthMeter / 2 + _support.transform.position.x, mousePosition.y, -supportDepth / 2 + _support.transform.position.z);
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    if (_support.GetComponent<_ModuleData>() as PlancheData)
                    {
                        transform.position = _support.transform.position + new Vector3(0, -HeightMeter / 2 - supportHeight / 2, 0);
                    }
                    else
                    {
                        transform.position = _support.transform.position + new Vector3(0, -HeightMeter / 2 - supportHeight / 2, -DepthMeter / 2);
                    }
                }
            }

            transform.parent = _support.transform;

            // Registers the accessory on the shelf. LookingForMinDistance calls RemoveAccessoire
            // when the choice later moves away from that shelf.
            if(_support.GetComponent<_ModuleData>() as PlancheData) {
                _support.GetComponent<PlancheData>().SetAccessoire(this);
            }

            CheckWellPlaced ();
			if( _vertical && transform.position.y + HeightMeter / 2 > _support.GetComponent<Support>().HeightMeter)
			{
				transform.position = new Vector3 (transform.position.x, _support.GetComponent<Support>().HeightMeter - HeightMeter / 2, transform.position.z);
			}
		}
		else
		{
			// No support qualifies, so the accessory rests loose against a wall. On Wall1, x is
			// set to half its width, z follows the mouse, and y is capped at wall1[0]/1000; for
			// example, a value of 2500 caps y at 2.5.
			if(Wall1)
			{
                if (mousePosition.y >= StaticDatas.wall1[0] / 1000)
                {
                    mousePosition.y = StaticDatas.wall1[0] / 1000;
                }
                transform.position = new Vector3 (WidthMeter / 2, mousePosition.y, mousePosition.z);
			}
			else
			{
                // On the other wall, y and x are capped by the first and second entries of wall2,
                // each divided by 1000, and z is set to minus half the width.
                if (mousePosition.y >= StaticDatas.wall2[0] / 1000)
                {
                    mousePosition.y = StaticDatas.wall2[0] / 1000;
                }
                if (mousePosition.x >= StaticDatas.wall2[1] / 1000)
                {
                    mousePosition.x = StaticDatas.wall2[1] / 1000;
                }
                transform.position = new Vector3 (mousePosition.x, mousePosition.y, -WidthMeter / 2);
			}
            // A loose accessory is never well placed.
            _wellPlaced = false;
		}
	}

	/// <summary>
	/// Check if the object can be selected or deselected
	/// </summary>
	protected void GlowManager()
	{
		// A misplaced accessory is kept highlighted. A well-placed one is un-highlighted here only
		// while it is the target; otherwise CheckTarget deselects it.
		if (!WellPlaced)
		{
			ID.Select (true);
        }
		else
		{
			if (IsTarget())
            {
				ID.Select (false);
			}
		}
	}

	/// <summary>
	/// Get the distance from all supports and select the nearer
	/// </summary>
	/// <returns>The distance to the nearest support found</returns>
	protected float GetNearestSupport()
	{
		// Stays float.MaxValue when no candidate is accepted, and in that case _support keeps its
		// previous value.
		float minDist = float.MaxValue; //Distance minimale
		Support[] supports;
        // Skips the accessory's own entry by ModuleID ID, so every module in the list needs a
        // ModuleID. Shelves are considered only for horizontal accessories; other modules
        // contribute their child Supports whose IsVertical matches _vertical.
        foreach (GameObject g in StaticDatas.moduleList)
		{
			if (g.GetComponent<ModuleID>().ID != ID.ID)
			{
                if(g.GetComponent<PlancheData>() != null)
                {
                    if(!_vertical)
                        minDist = LookingForMinDistance(minDist, g.GetComponent<PlancheData>());
                }
                else
                {
                    supports = g.GetComponentsInChildren<Support>();
                    foreach (Support s in supports)
                    {
                        if (_vertical == s.IsVertical)
                        {
                            minDist = LookingForMinDistance(minDist, s);
                        }
                    }
                }
			}
		}
		return minDist;
	}

    /// <summary>
    /// Returns false as soon as any module in StaticDatas.moduleList lies on the side where the
    /// accessory would extend from sup, judged by sup.Right and the yaw of datas. Otherwise it
    /// returns true, including for an empty list.
    /// </summary>
    public bool EmptySpace(Support sup, _ModuleData datas)
    {
        float newDist;
        float posDist;
        if(sup.Right)
        {
            if(datas.transform.eulerAngles.y == 0)
            {
                foreach (GameObject go in StaticDatas.moduleList)
                {
                    _ModuleData mds = go.GetComponent<_ModuleData>();
                    // Right side, yaw 0: newDist is the absolute x of a module's left edge and
                    // posDist is the absolute x the accessory would reach. For example, a support
                    // at x 1.0 and depth 0.4 give posDist 1.4. A module at x 1.6 with width 0.6
                    // gives newDist 1.3, so it blocks if it also lies to the right.
                    newDist = Mathf.Abs(go.transform.position.x - mds.WidthMeter/2);
                    posDist = Mathf.Abs(sup.transform.position.x + datas.DepthMeter);
                    if(newDist < posDist && go.transform.position.x > datas.transform.position.x)
                    {
                        Debug.Log("1 : " + newDist + " , pos : " + posDist);
                        return false;
                    }
                }
            }
            else
            {
                foreach (GameObject go in StaticDatas.moduleList)
                {
                    _ModuleData mds = go.GetComponent<_ModuleData>();
                    // The same test along z for other yaws, but here a module blocks when its edge
                    // value exceeds posDist.
                    newDist = Mathf.Abs(go.transform.position.z - mds.WidthMeter/2);
                    posDist = Mathf.Abs(sup.transform.position.z + datas.DepthMeter);
                    if(newDist > posDist && go.transform.position.z > datas.transform.position.z)
                    {
                        Debug.Log("2 : " + newDist + " , pos : " + posDist);
                        return false;
                    }
                }
            }
        }
        else
        {
            if (datas.transform.eulerAngles.y == 0)
            {
                foreach (GameObject go in StaticDatas.moduleList)
                {
                    _ModuleData mds = go.GetComponent<_ModuleData>();
                    // Left-side supports use the module's right edge (x + width/2) and the support
                    // position minus depth.
                    newDist = Mathf.Abs(go.transform.position.x + mds.WidthMeter / 2);
                    posDist = Mathf.Abs(sup.transform.position.x - datas.DepthMeter);
                    if(newDist > posDist && go.transform.position.x < datas.transform.position.x)
                    {
                        Debug.Log("3 : " + newDist + " , pos : " + posDist);
                        return false;
                    }
                }
            }
            else
            {
                foreach (GameObject go in StaticDatas.moduleList)
                {
                    _ModuleData mds = go.GetComponent<_ModuleData>();
                    newDist = Mathf.Abs(go.transform.position.z + mds.WidthMeter / 2);
                    posDist = Mathf.Abs(sup.transform.position.z - datas.DepthMeter);
                    if(newDist < posDist && go.transform.position.z < datas.transform.position.z)
                    {
                        Debug.Log("4 : " + newDist + " , pos : " + posDist);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Compares one candidate with the best distance so far and returns the new best. It is the
    /// only place that sets _support. For example, with minDist 0.5, dist 0.3 and candidate width
    /// 0.8 against accessory width 0.6, it returns 0.3 and selects the candidate.
    /// </summary>
    protected float LookingForMinDistance(float minDist, _ModuleData datas)
    {
        float lastMin = minDist, dist = Distance(datas.transform.position, (datas.tag == "Angle" && datas.transform.eulerAngles.y == this.transform.eulerAngles.y));
        Support sup;
        // Support candidates must be at least as deep as the accessory.
        if (datas as Support && datas.DepthMeter >= DepthMeter)
        {
            bool newSupR = datas.GetComponent<Support>().Right;
            if (dist < minDist)
            {
                if (_vertical)
                {
                    sup = datas.GetComponent<Support>();
                    // A vertical accessory rejects supports on the wrong side: on Wall1 a right
                    // support must not be further along +z than the accessory, and a left one must
                    // not be further along -z; the other wall applies the same rule on x.
                    if (Wall1)
                    {
                        if (sup.Right && (sup.transform.position.z > this.transform.position.z))
                            return minDist;
                        else if (!sup.Right && (sup.transform.position.z < this.transform.position.z))
                            return minDist;

                    }
                    else
                    {
                        if (sup.Right && (sup.transform.position.x > this.transform.position.x))
                            return minDist;
                        else if (!sup.Right && (sup.transform.position.x < this.transform.position.x))
                            return minDist;

                    }
                    // The support must be at least as tall as the accessory. Extension-tagged
                    // vertical supports also need EmptySpace to report a free side.
                    if (datas.HeightMeter >= HeightMeter)
                    {
                        if (datas.tag == "extension" && sup.IsVertical && !EmptySpace(sup, this.GetComponent<_ModuleData>()))
                        {
                            Debug.Log(datas.GetComponent<Support>().Right + ", " + datas.transform.root.GetComponent<_ModuleData>().Name + " : " + dist);
                            // lastMin still equals minDist here, so the candidate is simply
                            // ignored.
                            return lastMin;
                        }
                        minDist = dist;
                        _support = datas.gameObject;
                    }
                }
                else
                {
                    // Horizontal accessories need a support at least as wide as themselves.
                    if (datas.WidthMeter >= WidthMeter)
                    {
                        minDist = dist;
                        // Switching away from a shelf unregisters the accessory there; Place
                        // registers it again if a shelf is the final choice.
                        if(_support != null && _support.GetComponent<_ModuleData>() as PlancheData)
                        {
                            _support.GetComponent<PlancheData>().RemoveAccessoire();
                        }
                        _support = datas.gameObject;
                    }
                }
            }
        }
        else if (!(datas as Support) && dist < minDist && datas.WidthMeter >= WidthMeter)
        {
            minDist = dist;
            if(_support != null && _support.GetComponent<_ModuleData>() as PlancheData)
            {
                _support.GetComponent<PlancheData>().RemoveAccessoire();
            }
            _support = datas.gameObject;
        }

        return minDist;
    }
	/// <summary>
	/// Check whether the object is the current target
	/// </summary>
	/// <returns>True if the object is the target, else false</returns>
	private bool CheckTarget()
	{
        // Keeps _IsTarget in sync with StaticDatas.target. While the object is not the target and
        // is well placed, it calls Deselect on every frame.
        if (StaticDatas.target != null && StaticDatas.target == this.gameObject)
        {
            if (!_IsTarget)
                _IsTarget = true;
            return true;
        }
        else
        {
            if (_IsTarget)
                _IsTarget = false;
            if (WellPlaced)
            {
                this.GetComponent<ModuleID>().Deselect();
            }
            return false;
        }
    }

	/// <summary>
	/// Check whether the widget is set in Wall 1
	/// </summary>
	protected bool Wall1
	{
		get
		{
            // A loose accessory uses its own yaw, while a parented one uses the yaw of _support's
            // root, not of its direct parent.
            if(transform.parent == null)
            {
                return (transform.eulerAngles.y == 270);
            }
			return _support.transform.root.transform.eulerAngles.y == 270;
		}
	}

    protected float Seuil
    {
        // Widens the base 0.1 by half-sizes along the relevant axis. For example, a vertical
        // accessory 0.4 wide on a support 0.05 wide gets 0.1 + 0.025 + 0.2 = 0.325. Horizontal
        // accessories use heights instead, and with no support the result is 0.1.
        get
        {
            float seuil = _seuil;
            if (_support == null)
                return seuil;

            if (_vertical)
            {
                seuil += _support.GetComponent<_ModuleData>().WidthMeter / 2 + WidthMeter / 2;
            }
            else
            {
                seuil += _support.GetComponent<_ModuleData>().HeightMeter / 2 + HeightMeter / 2;
            }
            return seuil;
        }
    }

	/// <summary>
	/// return distance to support
	/// </summary>
	/// <param name="pos">A position</param>
	/// <returns>Returns the distance to the support</returns>
	private float Distance(Vector3 pos, bool isAngle)
	{
		// Vertical accessories measure only along the wall (z on Wall1, x otherwise). For example,
		// z -1.2 against -1.0 gives 0.2. Horizontal ones measure in the wall plane, height
		// included.
		Vector3 mypos = this.transform.position;
		if (_vertical) 
		{
			if (Wall1)
				return Mathf.Abs (mypos.z - pos.z);
			else
				return Mathf.Abs (mypos.x - pos.x);
		} 
		else 
		{
			if (Wall1)
				return Vector2.Distance (new Vector2 (pos.z, pos.y), new Vector2 (mypos.z, mypos.y));
			else
				return Vector2.Distance (new Vector2 (pos.x, pos.y), new Vector2 (mypos.x, mypos.y));
		}
	}

	/// <summary>
	/// return true if two objects are near and their alignement corresponds
	/// </summary>
	/// <param name="sup">A support</param>
	/// <param name="mypos">A position</param>
	/// <returns>Returns true if two objects are near and their alignement corresponds, else false </returns>
	protected bool GoodDistance(_ModuleData sup, Vector3 mypos)
	{
		// Compares only the coordinate along the wall with Seuil. For example, Seuil 0.325,
		// support z -1.0 and mouse z -1.3 differ by 0.3, so the check passes.
		Vector3 supportpos = sup.transform.position;
		if (Wall1)
			return Mathf.Abs (supportpos.z - mypos.z) <= Seuil;
		else
			return Mathf.Abs (supportpos.x - mypos.x) <= Seuil;
	}




	#endregion

    public override float HTPrice
    {
        // Returns the stored _price unchanged.
        get { return _price; }
       
    }

    public bool CompatibilityWithModules(List<GameObject> listOfGos)
    {
        // ANDs the per-object results. Because && short-circuits, CompatibilityWithModule is not
        // called again once one object fails; an empty list yields true.
        bool isCompliant = true;
        foreach(GameObject go in listOfGos)
        {
            isCompliant =  isCompliant && this.CompatibilityWithModule(go);
        }
        return isCompliant;
    }

    public bool CompatibilityWithModule(GameObject go2)
    {
        // Horizontal centre distance between the two objects, ignoring height.
        Vector2 myPos = new Vector2(this.transform.position.x, this.transform.position.z);
        Vector2 objPos = new Vector2(go2.transform.position.x, go2.transform.position.z);

        float dist = Vector2.Distance(myPos, objPos);

        // float.MinValue is only an initial value for min; every branch that compares against min
        // assigns it from DistanceMin first.
        const float INFINITY = float.MinValue;
        float min = INFINITY;

        // on ignore si l'accessoires est sur le module courant
        if (this.transform.parent != null && this.transform.root.GetComponent<ModuleID>() != null && go2.GetComponent<ModuleID>() != null && this.transform.root.GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID)
            return true;

        if (go2.GetComponent<ModuleID>() != null && this.GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID)
        {
            return true;
        }

        // Dependent objects facing the same way, or involving an Angle root, collide only when
        // their centres are closer than DistanceMin and there is no vertical gap. For example,
        // widths 0.6 and 0.8 give a minimum of 0.7, so centres 0.5 apart collide unless
        // DistanceHeight is positive.
        if (go2.GetComponent<_ModuleData>() as IDependantObject != null)
        {
            float heightDist = DistanceHeight(go2);
            if (Mathf.Abs(this.transform.eulerAngles.y) == Mathf.Abs(go2.transform.eulerAngles.y))
            {
                // 2 objects en parallèle
                min = DistanceMin(go2);
                return (dist > min || heightDist > 0);
            }
            else if(go2.transform.root.tag == "Angle" || this.transform.root.tag == "Angle")
            {
                min = DistanceMin(go2);
                return (dist > min || heightDist > 0);

            }
            // Otherwise the corner test in CheckLimit decides, and a vertical gap also clears the
            // collision.
            return CheckLimit(go2) || heightDist > 0;
        }
        else
        {
            // 2 objects dans les mêmes orientations
            if (this.transform.eulerAngles.y == go2.transform.eulerAngles.y && go2.GetComponent<Support>() == null)
            {
                float heightDist = DistanceHeight(go2);
                min = DistanceMin(go2);
                return (dist > min || heightDist > 0);
            }
            else if(this.transform.eulerAngles.y != go2.transform.eulerAngles.y && this.transform.eulerAngles.y == 0 && go2.tag == "Angle")
            {
                min = DistanceMin(go2);
                return (dist > min);
            }
            // autre cas, ni dans le m^me sens ni en parallèle
            else
            {
                // A bare Support with no ModuleID is compatible when it is the accessory's own
                // support, compared by Support ID. Otherwise it uses the distance and height test.
                if (go2.GetComponent<ModuleID>() == null && go2.GetComponent<Support>() != null)
                {
                    Support sup = go2.GetComponent<Support>();
                    if (this._support.GetComponent<Support>().ID == sup.ID)
                    {
                        return true;
                    }
                    else
                    {
                        float heightDist = DistanceHeight(go2);
                        min = DistanceMin(go2);
                        return (dist > min || heightDist > 0);
                    }

                }
                if(go2.tag == "Obstacle" || this.transform.root.tag == "Angle")
                {
                    float heightDist = DistanceHeight(go2);
                    min = DistanceMin(go2);
                    return (dist > min || heightDist > 0);
                }
                
                // Remaining cases fall back to the corner test.
                return CheckLimit(go2);
            }
        }
    }

    /// <summary>
    /// Check if an object is beyond the wall
    /// </summary>
    /// <param name="go2">A GameObject to compare</param>
    /// <returns>True if it's noet beyond the wall, else false</returns>
    protected bool CheckLimit(GameObject go2)
    {
        // Corner overlap test for objects on perpendicular walls. It reports a conflict only when
        // both axes overlap, and returns true when there is no conflict.
        float sum1;
        float dist1;
        float sum2;
        float dist2;

        // With the accessory at yaw 270, go2's |x| is compared with its half width plus the
        // accessory depth, and the accessory's |z| with its half width plus go2's depth. For
        // example, depth 0.4, width 0.6 at z -0.2 against go2 width 0.8, depth 0.5 at x 0.3 gives
        // 0.3 < 0.8 and 0.2 < 0.8, so it returns false.
        if(this.transform.eulerAngles.y == 270)
        {
            dist1 = Mathf.Abs(go2.transform.position.x);
            sum1 = go2.GetComponent<_ModuleData>().WidthMeter / 2 + this.GetComponent<_ModuleData>().DepthMeter;

            dist2 = Mathf.Abs(this.transform.position.z);
            sum2 = this.GetComponent<_ModuleData>().WidthMeter / 2 + go2.GetComponent<_ModuleData>().DepthMeter;
            return !(dist1 < sum1 && dist2 < sum2);
        }
        else
        {
            // In the other orientation, the roles swap: the accessory's |x| and go2's |z| are
            // tested.
            dist1 = Mathf.Abs(this.transform.position.x);
            sum1 = this.GetComponent<_ModuleData>().WidthMeter / 2 + go2.GetComponent<_ModuleData>().DepthMeter;

            dist2 = Mathf.Abs(go2.transform.position.z);
            sum2 = go2.GetComponent<_ModuleData>().WidthMeter / 2 + this.GetComponent<_ModuleData>().DepthMeter;
            return !(dist1 < sum1 && dist2 < sum2);
        }
    }

    /// <summary>
    /// Compute the min distance between this object and an other
    /// </summary>
    /// <param name="go2">A GameObject.</param>
    /// <returns>Distance Between Me and go2</returns>
    protected float DistanceMin(GameObject go2)
    {
        // Minimum centre separation that avoids overlap. Horizontal accessories sum both half
        // widths. Vertical ones add their half depth to go2's half width, or to go2's half depth
        // when go2 is also a vertical accessory.
        float min = float.MinValue;
        if (this._vertical)
        {
            // Compares the y component of the rotation quaternion, not an Euler angle.
            if (this.transform.rotation.y == 0 && go2.GetComponent<Accessoire>() == null)
            {
                min = Mathf.Abs(this.DepthMeter / 2 + go2.GetComponent<_ModuleData>().WidthMeter / 2);
            }
            else if (go2.GetComponent<_ModuleData>() as Accessoire && go2.GetComponent<Accessoire>()._vertical)
            {
                min = Mathf.Abs(this.DepthMeter / 2 + go2.GetComponent<_ModuleData>().DepthMeter / 2);
            }
            else
            {
                min = Mathf.Abs(this.DepthMeter / 2 + go2.GetComponent<_ModuleData>().WidthMeter / 2);
            }
        }
        else
        {
            min = Mathf.Abs(this.WidthMeter / 2 + go2.GetComponent<_ModuleData>().WidthMeter / 2);
        }
        return min;
    }

    /// <summary>
    /// Compute the distance between the height of this object and an other
    /// </summary>
    /// <param name="go2">A Gameobject</param>
    /// <returns>return the height distance between this object and an other</returns>
    protected float DistanceHeight(GameObject go2)
    {
        // Vertical gap between the facing edges: positive is a gap, zero means touching, negative
        // means overlap. For example, this at y 1.0 with height 0.3 and the other at y 0.5 with
        // height 0.4 give 1.0 - 0.15 - 0.7 = 0.15.
        _ModuleData go2data = go2.GetComponent<_ModuleData>();
        Vector3 pos2 = go2.transform.position;
        Vector3 pos = this.transform.position;

        if (pos.y >= pos2.y)
        {
            return pos.y - this.HeightMeter / 2 - (pos2.y + go2data.HeightMeter / 2);
        }
        else
        {
            return pos2.y - go2data.HeightMeter / 2 - (pos.y + this.HeightMeter / 2);
        }
    }
}
