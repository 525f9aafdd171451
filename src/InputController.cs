using UnityEngine;

/// <summary>
/// Class for handling the input from the BaseInput and changing it into state-related logic
/// </summary>
public class InputController : Singleton<InputController> {
    
    private CloudManager cloudManager; // Instance of the cloud manager
    private CameraManager cameraManager; // Instance of the cameramanager
    private TileController tileController; // Instance of the tile controller
    private Tile hitTile; // The last tile that were hit by input
    private ClickableResource hitResource; // The last resource that was hit by the input

    public static bool UIOpen = false; // Checks if the UI is open

    private Vector3 mouseHitPosition = Vector3.zero; // The position of the input
    [SerializeField]
    private float dragThreshold = 0.04f; // How far the input should be moved before it should be collected
    private bool possibleDragging;
    private Tile prevTile;

    protected void Start() {
        UIOpen = false;
        mouseHitPosition = Singleton<BaseInput>.Instance.GetPosition();
        cloudManager = Singleton<CloudManager>.Instance;
        cameraManager = Singleton<CameraManager>.Instance;
        tileController = Singleton<TileController>.Instance;
    }

    protected void Update() {
        if (!UIOpen) {
            // should zoom if there are two finger inputs
            if (Singleton<BaseInput>.Instance.isZooming()) {
                cameraManager.ZoomCamera();
                if (!cameraManager.IsCameraZooming) {
                    cameraManager.IsCameraZooming = true;
                }

                #region CloudHandling
            }
            else if(!Singleton<BaseInput>.Instance.isPointerOverUIElement()){
                if (Singleton<BaseInput>.Instance.GetInputPressed()) {
                    mouseHitPosition = Singleton<BaseInput>.Instance.GetPosition();
                    cameraManager.CameraPosition = Camera.main.transform.position;
                    bool cloudHit = false;

                    int cloudLayer = 10;
                    int layerMask = 1 << cloudLayer;

                    Ray ray = Camera.main.ScreenPointToRay(Singleton<BaseInput>.Instance.GetPosition());

                    RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

                    foreach (RaycastHit hit in hits) 
                        {
                        // Check to see if object is a Cloud, tested for as the first filter in order to not have to check for buildings clouds later				
                        if (hits.Length > 1 && hit.transform.gameObject.GetComponent<Cloud>().IsBusy)
                            continue; 

                        if (hit.transform.tag.Equals("Cloud"))
                            {
                                if (hit.transform != cloudManager.SelectedCloud) {
                                    cloudManager.SelectedCloud = null;
                                }
                                cloudHit = true;
                                cloudManager.SelectCloud(hit.transform);
                                cloudManager.CalculateOffset(ray, hit);
                                break;
                            }			
				    }	
                    // Checks if a cloud has been hit if not and there is a selected one it should be deselected
                    if (!cloudHit) {
                        cloudManager.SelectedCloud = null;
                    }
                    #endregion

                    // if there is no cloud hit by the raycast
                    if (cloudManager.CloudHit == null) {
                        RaycastHit buildingHit;

                        // perform a raycast to find objects with tiles on them.
                        if (Physics.Raycast(ray, out buildingHit, Mathf.Infinity, 4864)) {

                            // If the gameObject had a tile attached to it, that tile is the hitTile
                            hitTile = buildingHit.collider.gameObject.GetComponent<Tile>();
                            ClickableResource hitResource = buildingHit.collider.gameObject.GetComponent<ClickableResource>();
                            if(hitResource != null){
                                hitTile = hitResource.GetTile();
                            }

                            if(hitTile != null){
                                if (prevTile == null) {
                                    prevTile = hitTile;
                                }
                                else if (prevTile != hitTile) {
                                    prevTile.CloseFeedbackCanvas();
                                    prevTile = hitTile;
                                }
                                if(tileController.hasAvailableResource(hitTile))
                                {
							        tileController.CollectingResources = true;						
						        } else {
                                    possibleDragging = true;
                                }
                            } 
                        }
                        else if (prevTile != null) {
                            prevTile.CloseFeedbackCanvas();
                            prevTile = null;
                        }
                    }else if(prevTile != null ) {
                        prevTile.CloseFeedbackCanvas();
                        prevTile = null;
                    }
                    possibleDragging = true;
                        if(tileController.SelectedTile != null) {
                            tileController.SelectedTile.HandleUnclick();
                            tileController.SelectedTile = null;
                        }
                    
                }

                // pan the camera or move the cloud
                if (Singleton<BaseInput>.Instance.GetInput()) {

                    #region Cloud
                    // if the players hit a cloud, then move the cloud instead of the camera
                    if (cloudManager.CloudHit != null) {
                        // Move the cloud the player hit
                        cloudManager.DragCloud();

                        // prime the wind generation for drags to auto aim towards the temple, while the player is dragging the cloud 
                        cameraManager.AdjustCameraToCloud(cloudManager.CloudHit, true);
                    }
                    #endregion
                    else if (!Singleton<BaseInput>.Instance.GetInputReleased() && ShouldDrag()) {
                        hitTile = null;
				             
				        if (tileController.CollectingResources) {
					        tileController.CollectResources();					
				        }
				        else if(possibleDragging) {
					        cameraManager.IsCameraDragged = true;
					        cameraManager.DragCamera(mouseHitPosition);
				        }
                    }
                }

                // if the input is no longer being pressed
                if (Singleton<BaseInput>.Instance.GetInputReleased()) {
                    // stop camera motion actions
                    if (cameraManager.IsCameraZooming) {
                        cameraManager.IsCameraZooming = false;

			        }

			        if( tileController.CollectingResources) {
				        tileController.CollectingResources = false;						
			        }

                    possibleDragging = false;

			        if(cameraManager.IsCameraDragged) {
				        cameraManager.IsCameraDragged = false;			
			        }

                    #region Cloud
                    // should release the cloud if the player has one selected
                    if (cloudManager.CloudHit != null) {
                        cameraManager.AdjustCameraToCloud(cloudManager.CloudHit, false);
                        cloudManager.ReleaseCloud();
                    }
                    #endregion
                    else if (hitTile != null) {
                        hitTile.OpenFeedbackCanvas();
                        hitTile.HandleClick();
                        tileController.SelectedTile = hitTile;
                        hitTile = null;

                    }
                }
            }
        }
    }

    /// <summary>
    /// checks if the input should be dragging the camera
    /// </summary>
    /// <returns></returns>
    public bool ShouldDrag() {
        Vector3 mouseMoveDistance = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseHitPosition);
        if (mouseMoveDistance.x < dragThreshold && mouseMoveDistance.x > -dragThreshold && mouseMoveDistance.y < dragThreshold && mouseMoveDistance.y > -dragThreshold) {
            return false;
        }
        else {
            cameraManager.currentPosition = Input.mousePosition;
            return true;
        }
    }
}
