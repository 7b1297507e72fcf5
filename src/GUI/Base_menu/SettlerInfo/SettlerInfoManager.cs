/*
 * Publishes the inspector-assigned template list as a static list on Awake, so any code can draw a
 * random settler template of a requested gender without a reference to this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettlerInfoManager : MonoBehaviour
{
    public List<SettlerTemplate> templates = new List<SettlerTemplate>();

    public static List<SettlerTemplate> Templates = new List<SettlerTemplate>();

    void Awake()
    {
        Templates = templates;
    }

    public static SettlerTemplate GetRandomSettlerTemplate(Gender gender)
    {
        SettlerTemplate randomTemplate = null;

        int iterations = 0;
        while ((randomTemplate == null) || (randomTemplate.gender != gender))
        {
            ++iterations;

            // Caps draws at 1000; after that the last drawn template is returned even if its
            // gender differs.
            if (iterations > 1000)
                break;

            int random = Random.Range(0, Templates.Count);
            randomTemplate = Templates[random];
        }

        return randomTemplate;
    }
}
