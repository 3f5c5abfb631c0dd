using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ground of the deployment map: the mission's map picture (child "Map"), the night and snow
/// looks, the route line sprites, and the outermost spots that bound the camera
/// (DeploymentMapDragController.UpdateScalePos).
/// </summary>
public class DeploymentBackgroundController : MonoBehaviour
{
    public static DeploymentBackgroundController instance;

    /// <summary>
    /// Route segment drawn between two spots that reach each other.
    /// </summary>
    public Sprite linetex;

    /// <summary>
    /// Route segment of a one-way route, an arrow.
    /// </summary>
    public Sprite onelinetex;

    /// <summary>
    /// Material of map graphics on night maps, which only show inside lit areas.
    /// </summary>
    public Material spotMaterial;

    /// <summary>
    /// Snowfall over the map; null when the mission has no snow.
    /// </summary>
    public ParticleSystem snowSystem;

    /// <summary>
    /// Emission of the snowfall at the smallest zoom; the drag controller raises it when zooming
    /// in. Taken from the particle system when not set.
    /// </summary>
    public float snowRate;

    /// <summary>
    /// Outermost spots of the map, found by AnarysicsSpot while the map is built.
    /// </summary>
    public DeploymentSpotController leftSpot { get { return outermost.left; } }
    public DeploymentSpotController rightSpot { get { return outermost.right; } }
    public DeploymentSpotController upSpot { get { return outermost.up; } }
    public DeploymentSpotController downSpot { get { return outermost.down; } }

    private readonly OutermostSpots<DeploymentSpotController> outermost = new OutermostSpots<DeploymentSpotController>();

    private void Awake()
    {
        instance = this;
        MissionInfo missionInfo = GameData.currentSelectedMissionInfo;
        // Night maps are dark from the start; only spots in sight are lit (DeploymentController.ViewSummary).
        DeploymentController.isNight = missionInfo.specialType == MapSpecialType.Night;

        if (snowSystem != null)
        {
            if (missionInfo.snow)
            {
                if (snowRate <= 0f)
                {
                    snowRate = snowSystem.emissionRate;
                }
            }
            else
            {
                snowSystem.gameObject.SetActive(false);
                snowSystem = null;
            }
        }
        InitMap(missionInfo);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// The picture keeps its own size (originalSize) and is mirrored on the axes the mission's map
    /// information marks as reversed, as the map editor shows it.
    /// </summary>
    private void InitMap(MissionInfo missionInfo)
    {
        Image mapImage = transform.Find("Map").GetComponent<Image>();
        if (!string.IsNullOrEmpty(missionInfo.resName))
        {
            Texture2D texture = ResManager.GetObjectByPath("Maps/" + missionInfo.resName, ".png") as Texture2D;
            if (texture != null)
            {
                mapImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
            }
            else
            {
                NDebug.LogError("未找到" + missionInfo.resName + "相关资源图片");
            }
        }
        mapImage.GetComponent<RectTransform>().sizeDelta = missionInfo.originalSize;
        mapImage.transform.localScale = new Vector3(missionInfo.leftTurnRight ? -1 : 1, missionInfo.upTurnDown ? -1 : 1, 1);
        if (DeploymentController.isNight)
        {
            mapImage.material = spotMaterial;
        }
    }

    /// <summary>
    /// Called for each spot as the map is built; keeps the leftmost, rightmost, highest and lowest
    /// spot.
    /// </summary>
    public void AnarysicsSpot(DeploymentSpotController spot)
    {
        outermost.Add(spot);
    }
}
