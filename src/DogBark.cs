/*
 * Plays ambient barks at random enemies on a loop. The Start coroutine waits a random interval,
 * then gathers the world positions of every guard dog, archer and FakeArchers object. It picks one
 * of them, plays a random clip from barkSounds and spawns a particle effect there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Singletons;
using UnityEngine;

public class DogBark : MonoBehaviour
{
    [SerializeField] private AudioClip[] barkSounds;
    [SerializeField] private GameObject barkParticleEffect;
    
    [SerializeField] private float minInterval = 2f;
    [SerializeField] private float maxInterval = 4f;
    
    private static readonly System.Random Random = new System.Random();

    /// <summary>
    /// Expects a non-empty list, since an empty one makes the index lookup throw.
    /// </summary>
    private static T RandomChoice<T>(IReadOnlyList<T> clips)
    {
        return clips[Random.Next(clips.Count)];
    }
    /// <summary>
    /// For a List&lt;Vector3&gt;, this non-generic overload wins over the generic one, so an empty
    /// list yields null instead of throwing.
    /// </summary>
    private static Vector3? RandomChoice(IReadOnlyList<Vector3> items)
    {
        if (items.Count == 0) return null;
        return items[Random.Next(items.Count)];
    }

    private static IEnumerable<Vector3> FindPositionsOfType<T>() where T : MonoBehaviour
    {
        return FindObjectsOfType<T>().Select(m => m.transform.position);
    }

    private IEnumerator Start()
    {
        var gameplayStatics = GameplayStatics.Instance;
        
        while (true)
        {
            // Float Range, so with the defaults each wait falls between 2 and 4 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minInterval, maxInterval));
            
            var locations = new List<Vector3>();
            locations.AddRange(FindPositionsOfType<GaurdDogController>());
            locations.AddRange(FindPositionsOfType<ArcherController>());
            locations.AddRange(FindPositionsOfType<FakeArchers>());

            var pos = RandomChoice(locations);
            // With no enemies left, the loop ends and the coroutine stops for good, even if new
            // ones appear later.
            if (pos == null) break;
            
            gameplayStatics.PlayOneShot(RandomChoice(barkSounds));
            Instantiate(barkParticleEffect, pos.Value, Quaternion.identity);
        }
    }
}
