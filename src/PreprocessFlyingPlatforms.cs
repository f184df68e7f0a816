/*
 * Turns the children of the object tagged AlienManager into flying platforms and records their
 * paths. Preprocess rebuilds each object's drawn reference lines and adds or removes
 * FlyingPlatformMovement, depending on whether a ReferencePoint-1 child exists. It then writes the
 * collected paths with ResourceManager.SaveFlyingPlatformData, keyed by scene and object name, and
 * FlyingPlatformMovement reads them back in Start. RemoveAllLines and RemoveLines delete lines
 * named ReferenceLine-0, ReferenceLine-1 and onward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public static class PreprocessFlyingPlatforms
{
    private const float referenceLineWidth = 0.5f;
    private const string referenceLineMaterialName = "ReferenceLineMaterial";
    private static Material referenceLineMaterial;

    public static void Preprocess()
    {
        // load reference line material
        referenceLineMaterial = ResourceManager.LoadMaterial(referenceLineMaterialName);

        // Keyed by object name, so two platforms with the same name keep only the last one's
        // points.
        var flyingPlatformData = new Dictionary<string, Vector3[]>();
        // for every platform
        foreach (Transform transform in GameObject.FindWithTag("AlienManager").transform.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren also returns the AlienManager itself. Objects destroyed
            // earlier in this loop, such as old ReferenceLine children removed by their parent's
            // RemoveLines call, test false here and are skipped.
            if (transform)
            {
                // get object
                GameObject obj = transform.gameObject;

                // get first reference point
                Transform referencePoint = transform.Find("ReferencePoint-1");

                // remove all reference lines
                RemoveLines(transform);

                // if first reference point exists
                if (referencePoint)
                {
                    // add FlyingPlatformMovement script
                    if (!obj.GetComponent<FlyingPlatformMovement>())
                    {
                        obj.AddComponent<FlyingPlatformMovement>();
                    }

                    // draw reference lines
                    var referencePoints = new List<Vector3>();
                    // The path starts at the object's own position, so FlyingPlatformMovement
                    // brings the platform back there after the last reference point.
                    referencePoints.Add(transform.position);
                    while (referencePoint)
                    {
                        referencePoints.Add(referencePoint.position);
                        // After ReferencePoint-k is added the list holds k+1 points, so this looks
                        // for ReferencePoint-(k+1); the chain stops at the first missing number.
                        referencePoint = transform.Find("ReferencePoint-" + referencePoints.Count);
                    }
                    flyingPlatformData[obj.name] = referencePoints.ToArray();
                    // One line is drawn per point, and the last one closes the loop: with points
                    // p0, p1 and p2 the lines are p0-p1, p1-p2 and p2-p0.
                    for (int i = 0; i < referencePoints.Count; i++)
                    {
                        // The line is parented to the platform, so RemoveLines on that platform
                        // finds it by name on the next run.
                        GameObject line = new GameObject("ReferenceLine-" + i) { transform = { parent = obj.transform } };
                        LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
                        lineRenderer.startWidth = referenceLineWidth;
                        lineRenderer.endWidth = referenceLineWidth;
                        lineRenderer.material = referenceLineMaterial;

                        Vector3[] pointsPair = { referencePoints[i], referencePoints[(i + 1) % referencePoints.Count] };
                        lineRenderer.SetPositions(pointsPair);
                    }
                }
                else
                {
                    // remove FlyingPlatformMovement script if exists
                    FlyingPlatformMovement script = obj.GetComponent<FlyingPlatformMovement>();
                    // An object with no reference points loses any movement script added by an
                    // earlier run.
                    if (script)
                    {
                        GameObject.DestroyImmediate(script);
                    }
                }
            }
        }
        ResourceManager.SaveFlyingPlatformData(SceneManager.GetActiveScene().name, flyingPlatformData);
    }

    /// <summary>
    /// Clears lines on every GameObject that FindObjectsOfType returns, not only the AlienManager's
    /// children.
    /// </summary>
    public static void RemoveAllLines()
    {
        foreach (GameObject obj in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            RemoveLines(obj.transform);
        }
    }

    /// <summary>
    /// Lines must be numbered from 0 without gaps, because removal stops at the first missing
    /// index.
    /// </summary>
    private static void RemoveLines(Transform transform)
    {
        int i = 0;
        Transform referencePoint = transform.Find("ReferenceLine-0");
        while (referencePoint)
        {
            UnityEngine.Object.DestroyImmediate(referencePoint.gameObject);
            i++;
            referencePoint = transform.Find("ReferenceLine-" + i);
        }
    }
}
