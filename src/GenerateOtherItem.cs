using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps an item at each of its points (items[i] at points[i]) and puts a new one there a while after
/// the last one is taken.
/// </summary>
public class GenerateOtherItem : MonoBehaviour
{
    public static GenerateOtherItem Instance;

    [SerializeField]
    private GameObject[] items;
    [SerializeField]
    private Transform[] points;
    [SerializeField]
    private float respawnTime;
    private GameObject[] spawned;

    private void Awake()
    {
        Instance = this;
        this.spawned = new GameObject[points.Length];
    }

    private void Start()
    {
        for (int i = 0; i < points.Length; i++)
        {
            CreateItem(i);
        }
    }

    private void CreateItem(int index)
    {
        this.spawned[index] = Instantiate(items[index], points[index].position, points[index].rotation);
    }

    public void DesroyItem(GameObject item)
    {
        int index = Array.IndexOf(this.spawned, item);
        this.spawned[index] = null;
        StartCoroutine(RespawnItem(index));
    }

    private IEnumerator RespawnItem(int index)
    {
        yield return new WaitForSeconds(respawnTime);
        CreateItem(index);
    }
}
