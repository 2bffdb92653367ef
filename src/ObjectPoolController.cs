/*
 * Keeps a fixed set of trees, the children of mTreeContainer at Start, and moves each one between
 * a pool list and an in-play list. PlaceTree takes a tree out to a given position, and ReturnTree
 * parks it back at the pool position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolController : MonoBehaviour 
{
    public GameObject mTreeContainer;
    private Vector3 treePoolPos_;

    public List<GameObject> mTreePool = new List<GameObject>();
    public List<GameObject> mTreesInPlay = new List<GameObject>();

    // Use this for initialization
    void Start () 
    {
        treePoolPos_ = new Vector3(0, 0, -120);
        foreach (Transform child in mTreeContainer.transform) 
        {
            mTreePool.Add(child.gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    public void PlaceTree(Vector3 pos) 
    {
        
        // With the pool empty, no tree is placed and only a log line is written.
        if (mTreePool.Count > 0)
        {
            GameObject tree;
            tree = mTreePool[0];
            mTreePool.Remove(tree);
            mTreesInPlay.Add(tree);
            tree.transform.position = pos;
        } else 
        {
            Debug.Log("NOT ENOUGH TREES");
        }
        
    }

    public void ReturnTree(GameObject tree) 
    {
        tree.transform.position = treePoolPos_;
        mTreesInPlay.Remove(tree);
        mTreePool.Add(tree);
    }

}
