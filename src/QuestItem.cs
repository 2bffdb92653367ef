using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain data for one quest; not a MonoBehaviour, so Start and Update are never called by Unity.
/// </summary>
public class QuestItem
{
    public bool complete;
    public int value;
    public string desc;
    public QuestManager.QuestCategory category;
    public GameObject questBoxGO;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
