/*
 * Keeps a health slider over an entity by projecting the entity's world position, lifted by
 * yOffsetFromEntity, to the screen each frame. Visibility follows the camera's location. The bar
 * is always shown while the entity is in an elevator and hidden when the entity's location differs
 * from CameraSwitch's. Enemies standing before, flying or dead also have the bar hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_Healthbar_Entity : MonoBehaviour {

	public GameObject parentObject;
	public Slider healthSlider;

	[Range(0f, 10f)]
	public float yOffsetFromEntity = 0.0f;

	private RectTransform rectTransform; 
	protected Entity entity;

	private CameraSwitch cameraSwitch;

	protected virtual void Start() {
		cameraSwitch = FindObjectOfType<CameraSwitch>();
		// GetComponentInChildren checks this object itself before its children.
		rectTransform = GetComponentInChildren<RectTransform>();
	}

	protected virtual void Update() {

		if (entity != null) {

			rectTransform.position = Camera.main.WorldToScreenPoint(entity.transform.position + 
				                                            new Vector3(0f, yOffsetFromEntity));


			if (entity.locationStatus == LocationStatus.IN_ELEVATOR){
				parentObject.SetActive(true);
				return;
			}
			
			if (entity.locationStatus != cameraSwitch.locationStatus) {
				parentObject.SetActive(false);
				return;
			}

			if (entity.locationStatus == cameraSwitch.locationStatus) {
				parentObject.SetActive(true);
			}
			
			if (entity is Enemy)
			{
				if (((Enemy)entity).currentStateName == EntityState.StandBefore || ((Enemy)entity).currentStateName == EntityState.Fly ||
				    ((Enemy)entity).currentStateName == EntityState.Dead)
				{
					parentObject.SetActive(false);
				}
			}			
		} else {
			// SetEntity has to be called before the first Update, or the bar destroys itself at
			// once.
			if (entity == null) {
				Destroy(this.gameObject);
				return;
			}

			if (entity.IsDead()) {
				Destroy(this.gameObject);
				return;
			}
		}
	}

	public void SetEntity(Entity entity) {
		this.entity = entity;
	}

	public void SetHealth(float percentage) {
		healthSlider.value = percentage;
	}

	public void SetHealth(int currentHealth, int maxHealth) {
		// Float division turns 30 of 40 into 0.75 for the slider.
		float percentage = (float)currentHealth / (float)maxHealth;
		SetHealth(percentage);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
