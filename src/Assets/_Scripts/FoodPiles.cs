using System.Collections.Generic;
using UnityEngine;

public class FoodPiles : MonoBehaviour {

    /// <summary>
    /// The food stockpiles.
    /// </summary>
    public Transform[] sheds;


    private List<Transform> foodChunks;




    void Awake()
    {
        foodChunks = new List<Transform>();

        
        // Iterate through the stockpils and extract all the food chunks and put them in an array.
        foreach (Transform shed in sheds)
        {
            //Our FOOD Chunks are located underneath Foodstorage.
            Transform[] foods = shed.FindChild("Foodstorage").GetComponentsInChildren<Transform>();

            //Check specifically the chunks that are a child of Foodstorage.
            foreach(Transform food in foods)
            {
                if(food.transform.parent == shed.FindChild("Foodstorage").transform)
                {
                    foodChunks.Add(food);
                }
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        UpdateStockPiles();	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Updates the stock piles with food.
    /// </summary>
    public void UpdateStockPiles()
    {
        //*** If there are no food piles. *** - This is to handle matches that have no food stockpiles.
        if (foodChunks == null)
            return;
       
        // Get the amount of food the player has.
        int foodCount = StorageManager.instance.GetTotalResourceAmount(ResourceType.Food);

        for (int i = 0; i < foodChunks.Count; i++)
        {
            //Enable the correct amount of food chunks.
            if (i < foodCount)
                foodChunks[i].gameObject.SetActive(true);
            //Disable all others.
            else
                foodChunks[i].gameObject.SetActive(false);
        }
    }
}
