/*
 * Logs 50 random "first surname cause" lines in a single frame when the game starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NameGenerator : MonoBehaviour
{
    [SerializeField] private string[] firstName;
    [SerializeField] private string[] surname;
    [SerializeField] private string[] causeOfDeath;
    private string name;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GenerateNames());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator GenerateNames()
    {
        for (int i=1; i<=50; i++)
        {
            // The integer Random.Range excludes its maximum, so every array index is valid; an
            // empty array would throw IndexOutOfRangeException.
            name = firstName[Random.Range(0, firstName.Length)] + " " + surname[Random.Range(0, surname.Length)] + " " + causeOfDeath[Random.Range(0, causeOfDeath.Length)];
            Debug.Log(name);
        }
        // All names are logged before this first yield, so the coroutine finishes in one step.
        yield return null;
    }


}
