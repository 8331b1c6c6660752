/*
 * Scrolls a row of cloud sprites to the left in a loop. Each new cloud is parented to the previous
 * one, so LateUpdate moves only the first cloud and the rest of the chain follows. When the first
 * cloud passes startPosition it is destroyed, the next cloud is re-parented to holder and a new
 * cloud is added at endPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cloud : GameClass
{
    public Sprite[] cloudTypes;
    public Transform cloudTemplate;
    public float startPosition;
    public float endPosition;
    float distance = 0f;
    public Transform holder;
    public List<Transform> activeCloud = new List<Transform>();
    public float speed;

    void Start()
    {
        distance = startPosition;
        while (distance < endPosition)
        {
            // Integer Random.Range gives 5 to 9. With a start of 0 and an end of 12, clouds go at
            // 7 and then 13, so the last cloud can lie past endPosition.
            distance += Random.Range(5, 10);
            GenerateCloud(new Vector2(distance, 0f));
        }
    }

    public void GenerateCloud(Vector2 position)
    {
        Transform cloud = Instantiate(cloudTemplate, position + new Vector2(0, Random.Range(holder.position.y, holder.position.y + 9)), Quaternion.identity);
        cloud.GetComponent<SpriteRenderer>().sprite = cloudTypes[Random.Range(0,cloudTypes.Length)];

        if (activeCloud.Count > 0)
        {
            cloud.SetParent(activeCloud[activeCloud.Count - 1]);
        }
        else
        {
            cloud.SetParent(holder);
        }
        cloud.localPosition = new Vector3(cloud.localPosition.x, cloud.localPosition.y, 0);

        activeCloud.Add(cloud);
    }

    private void LateUpdate()
    {
        activeCloud[0].Translate(Vector2.left * Time.deltaTime * speed);
        if (activeCloud[0].position.x < startPosition)
        {
            DecoupleClouds();
        }
    }

    public void DecoupleClouds()
    {
        activeCloud[1].SetParent(holder);
        Transform oldcloud = activeCloud[0];
        activeCloud.RemoveAt(0);
        Destroy(oldcloud.gameObject);
        GenerateCloud(new Vector2(endPosition, 0f));

    }
}
