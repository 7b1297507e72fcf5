using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Probe
{
	readonly ITestOutputHelper o;
	public Probe(ITestOutputHelper o) { this.o = o; }
	static Settler S(string name) { return Session.Find<Settler>(s => s.name == name); }

	[Fact]
	public void RefineTiming()
	{
		GameManager.SetGameState(GameState.Default, true);
		Session.Play(1, "wait 1");
		StorageManager.instance.GetClosestBaseStorage(Vector3.zero).AddResource(new ResourceItem(ResourceType.Wood, 2));
		BuildingTests.Built(BuildingType.Sawmill, 345, 330);
		Session.Then("mouse 332 332", "left", "mouse 345 330", "right", "mouse 330 336", "left", "mouse 345 330", "right");
		Refinary r = Object.FindObjectOfType<Refinary>();
		for (int i = 0; i < 30; i++)
		{
			Session.Then("wait 0.2");
			o.WriteLine(Time.time + " Ada " + S("Ada").currentStateName + " " + S("Ada").transform.position + " Cy " + S("Cy").currentStateName + " " + S("Cy").transform.position + " busy " + r.Busy);
		}
	}
}
