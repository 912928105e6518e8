/// <summary>
/// Classe qui contient toutes les fonctionnalités des intervalles réels
/// </summary>
public class Intervalle {
    private float min;
    private float max;

    /// <summary>
    /// Constructeur de l'intervalle avec le minimum et constructeurs de l'intervalle avec le minimum et le maximum
    /// </summary>
    public Intervalle() {
        this.min = 0;
        this.max = 0;
    }


    public Intervalle(float x, float y) {
        // Arguments may come in either order: (3, 1) gives [1;3].
        this.min = ((x <= y) ? x : y);
        this.max = ((y > x) ? y : x);
    }
    public bool inside(Intervalle i) {

        // Containment is inclusive at both ends: [1;2] is inside [1;3].
        if (i.min >= this.min && i.max <= this.max) return true;
        return false;

    }

    public bool inside(float x) {
        if (x >= this.min && x <= this.max) return true; return false;
    }

    public bool Intersect(Intervalle i) {
        // Comparisons are strict, so intervals that only share an endpoint, such as [0;1] and
        // [1;2], do not intersect.
        if ((i.min > this.min && i.min < this.max) || (i.max > this.min && i.max < this.max)) return true;
        if ((this.min > i.min && this.min < i.max) || (this.max > i.min && this.max < i.max)) return true;
        return false;
    }

    /// <summary>
    /// Never negative, since the constructors keep min at most max; the setters do not check this.
    /// </summary>
    public float Size { get { return this.max - this.min; } }
    public float Min { get { return this.min; } set { this.min = value; } }
    public float Max { get { return this.max; } set { this.max = value; } }

   
    public override string ToString() {
        return "[" + this.min + ";" + this.max + "]";
    }

    public static Intervalle operator +(Intervalle i, float x) {
        // Shifts both bounds: [1;3] + 2 gives [3;5].
        return new Intervalle(i.Min + x, i.Max + x);
    }

    public static Intervalle operator -(Intervalle i, float x) {
        float _min, _max;
        _min = ((i.Min - x) < (i.Max - x)) ? (i.Min - x) : (i.Max - x);
        _max = ((i.Min - x) > (i.Max - x)) ? (i.Min - x) : (i.Max - x);
        return new Intervalle(_min, _max);
    }

    public static Intervalle operator +(Intervalle i1, Intervalle i2) {
        float _min, _max;
        // Bounds add pairwise: [1;2] + [3;5] gives [4;7].
        _min = ((i1.Min + i2.Min) < (i1.Max + i2.Max)) ? (i1.Min + i2.Min) : (i1.Max + i2.Max);
        _max = ((i1.Min + i2.Min) > (i1.Max + i2.Max)) ? (i1.Min + i2.Min) : (i1.Max + i2.Max);
        return new Intervalle(_min, _max);
    }
    public static Intervalle operator -(Intervalle i1, Intervalle i2) {
        float _min, _max;
        // Widest difference range: [2;5] - [1;3] gives [2 - 3; 5 - 1] = [-1;4].
        _min = ((i1.Min - i2.Max) < (i1.Max - i2.Min)) ? (i1.Min - i2.Max) : (i1.Max - i2.Min);
        _max = ((i1.Min - i2.Max) > (i1.Max - i2.Min)) ? (i1.Min - i2.Max) : (i1.Max - i2.Min);
        return new Intervalle(_min, _max);
    }


    //Operators
    public static bool operator <(Intervalle i, float x) {
        // True when the whole interval lies below x, for example [1;3] < 4.
        return (x > i.Max);
    }

    public static bool operator >(Intervalle i, float x) {
        return (x < i.Min);
    }

    public static bool operator <=(Intervalle i, float x) {
        return (x >= i.Min);
    }

    public static bool operator >=(Intervalle i, float x) {
        return (x <= i.Max);
    }

    public static bool operator ==(Intervalle i1, Intervalle i2) {
        // Compares bounds only, so two distinct instances with equal bounds are equal; no null
        // check is made.
        return (i1.Min == i2.Min && i1.Max == i2.Max);
    }

    public static bool operator !=(Intervalle i1, Intervalle i2) {
        return (i1.Min != i2.Min || i1.Max != i2.Max);
    }

    public static bool operator <(Intervalle i1, Intervalle i2) {
        // True only when i1 ends strictly before i2 starts, so [0;1] < [1;2] is false.
        return (i1.Max < i2.Min);
    }

    public static bool operator >(Intervalle i1, Intervalle i2) {
        return (i1.Min > i2.Max);
    }

   
}
