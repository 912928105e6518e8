/*
 * A bar accessory that hangs under a support. Each frame, Update attaches it once the support is
 * wide enough and otherwise calls Reset to detach it at minimum width. While it stays attached, a
 * change to its transform makes Rescale fit its width to the support and then Replace snap it
 * under the support. Widths are in metres; _fitSize holds the fitted width in millimetres.
 */
using UnityEngine;

public class BarreAccessoire : Accessoire {
    public int _fitSize;
    public float _marge = 0.01f;
    /// <summary>
    /// 0.4 m to 1.0 m is the range Rescale clamps to; a support must be wider than _minWidth plus
    /// both margins (0.42 m) to hold the bar.
    /// </summary>
    public float _minWidth = 400.0f / 1000f;
    public float _maxWidth = 1000 / 1000f;

    private Vector3 _initialScale;

    private void Awake() {
        // A zero x scale is not kept as the reference scale that Rescale reuses for y and z.
        if (transform.localScale.x != 0) {
            _initialScale = transform.localScale;
        }
        _vertical = false;
    }
    private void Colorize() {
        var rs = base.GetComponentsInChildren<Renderer>();
        foreach (var r in rs) {
            r.material = this.Color;
        }

    }
    // Start is called before the first frame update
    void Start() {
        Colorize();
        WidthMeter = _minWidth;
    }

    // Update is called once per frame
    void Update() {
        
        if (!_wellPlaced) {
            if (_support != null && _support.GetComponent<_ModuleData>().WidthMeter > (_minWidth + 2 * _marge)) {
                _wellPlaced = true;
                transform.parent = _support.transform;
            } else {
                Reset();
                // Clearing hasChanged here stops Reset's own scale and parent changes from
                // counting as a move on a later frame.
                this.transform.hasChanged = false;
            }

        } else {
            if (!(_support == null) && this.transform.hasChanged) {
                
                if (_support.GetComponent<_ModuleData>().WidthMeter <= (_minWidth + 2 * _marge)) {
                    _wellPlaced = false;
                    return;
                }
                // Rescale moves the bar through Replace, which sets hasChanged again, so the flag
                // must be cleared after it, or the bar would rescale every frame.
                this.Rescale();
                this.transform.hasChanged = false;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, _support.transform.eulerAngles.y, transform.eulerAngles.z);

            }
        }
        // Being more than 0.3 m from the support's pivot drops placement, so the next frame
        // re-runs the width check and reattaches or resets.
        if (tooFarFromSupport()) { _wellPlaced = false; }
        if (!IsTarget() && !tooFarFromSupport()) {
            this.Colorize();
            Debug.Log("Colorize");
        } else if(IsTarget())
        {
            GlowManager();
        }
    }
    private void Reset() {
        transform.parent = null;
        transform.localScale = new Vector3(_minWidth, transform.localScale.y, transform.localScale.z);
        WidthMeter = _minWidth;
        _wellPlaced = false;
    }
    private void Replace() {
        float _w = _support.GetComponent<_ModuleData>().WidthMeter;
        float _h = _support.GetComponent<_ModuleData>().HeightMeter;
        float _d = _support.GetComponent<_ModuleData>().DepthMeter;
        Transform _root = _support.transform.root;
        // A root yaw of 270 puts the depth offset on +x; otherwise it goes on -z. Either way the
        // bar's centre sits half its height plus half the support's height below the support's
        // centre.
        bool _is180 = _root.transform.eulerAngles.y == 270;
        if (_is180) {

            if (_support.GetComponent<_ModuleData>() is PlancheData) {
                transform.position = _support.transform.position + new Vector3(0f, -HeightMeter / 2f - _h / 2f );
            } else {
                transform.position = _support.transform.position + new Vector3(_d / 2 , -(HeightMeter / 2) - (_h / 2));
            }
        } else {
            if (_support.GetComponent<_ModuleData>() is PlancheData) {
               transform.position = _support.transform.position + new Vector3(0f , -HeightMeter / 2f - _h / 2f);
            } else {
                transform.position = _support.transform.position + new Vector3(0, -(HeightMeter / 2) - (_h / 2), -_d / 2);
            }
        }
        // Only PlancheData supports are told about the attached bar.
        if (_support.GetComponent<_ModuleData>() is PlancheData) {
            _support.GetComponent<PlancheData>().SetAccessoire(this);
        }
        _wellPlaced = true;
    }
    private void Rescale() {
        float _w;
        if (_support.GetComponent<_ModuleData>() is PlancheData) {
            _w = _support.GetComponent<PlancheData>().WidthMeter;
        } else {
            _w = _support.GetComponent<_ModuleData>().WidthMeter;
        }
        float _width;
        // Example: a 0.80 m support gives 0.80 - 0.02 = 0.78 m, inside [0.4, 1.0].
        if (_w > (_marge * 2) + _minWidth && _w <= (_maxWidth + 2 * _marge)) {
            _width = _w - (2 * _marge);
        } else if (_w <= (_maxWidth + 2 * _marge)) {
            _width = _maxWidth;
        } else {
            _width = _minWidth;
        }
        if (_width < _minWidth) {
            _width = _minWidth;
        }
        if (_width > _maxWidth) {
            _width = _maxWidth;
        }
        if (transform.parent != null) {
            // Example: a width of 0.5 gives _fitSize 500.
            _fitSize = (int)(_width * 1000);
            if (_support.transform.root.tag == "Colonne") {
                if (_fitSize == 680) { 
                    _fitSize = 694;
                }
                if (_fitSize == 336) { 
                    _fitSize = 342;
                }
           }
            // Detaching first makes localScale a world-space size, then the bar is reparented to
            // the support's root rather than the support itself.
            transform.parent = null;
            transform.localScale = new Vector3(_width, _initialScale.y, _initialScale.z);
            transform.parent = _support.transform.root;
        }
        
        Replace();
    }

    public bool tooFarFromSupport() {

        // With no support the bar never counts as too far.
        if (_support == null) return false;
        Debug.Log("Distance : " + Vector3.Distance(transform.position, _support.transform.position));
        return Vector3.Distance(transform.position, _support.transform.position) > 0.3;
    }
}
