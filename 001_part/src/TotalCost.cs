/*
 * Keeps a single persistent instance that shows the total pre-tax price. SetValue refreshes each
 * article's price, sums the prices through StaticDatas.GetTotalPrice and writes the result with
 * two decimals and a euro suffix to the Text component on this object. Any later instance destroys
 * itself in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalCost : MonoBehaviour
{
    public static TotalCost Instance { get; private set; }

    private bool _hadTarget;

    public float _value;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    private void Update()
    {
    }

    public static void SetValue()
    {
        foreach (GameObject go in StaticDatas.articleList)
        {
            go.GetComponent<Article>().UpdatePrice();
        }
        // Instance must already be set by Awake, and this object must have a Text component.
        Instance._value = StaticDatas.GetTotalPrice();
        Instance.GetComponent<Text>().text = Instance._value.ToString("0.00")  + "€ HT";
    }
}
