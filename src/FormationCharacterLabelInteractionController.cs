/*
 * Flips a character card between its default and details animations each time a drag ends. A press
 * and release with no drag movement between them counts as a tap, which opens the formation's
 * character list for this slot. isClick is set on pointer down and cleared by any OnDrag, so
 * OnPointerUp acts only when no drag event came in between.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FormationCharacterLabelInteractionController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler,
IPointerDownHandler, IPointerUpHandler
{
    public FormationController formationController;
    public Animator animatorCharacterLabel;
    public int id;
    private float startDragY;
    private bool showDetails;
    void Start()
    {

    }

    void Update()
    {

    }

    private bool isClick;
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {

    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        startDragY = eventData.delta.y;
    }
    public void OnDrag(PointerEventData eventData)
    {
        isClick = false;
    }
    /// <summary>
    /// Every completed drag flips showDetails, whatever its direction or distance, and plays the
    /// matching sound and animator state.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (showDetails)
        {
            CommonAudioController.PlayUI(AudioUI.UI_status_out);
            animatorCharacterLabel.Play("Default");

            showDetails = false;
        }
        else
        {
            CommonAudioController.PlayUI(AudioUI.UI_status_in);
            animatorCharacterLabel.Play("Details");
            showDetails = true;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {

        isClick = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isClick)
        {
            CommonAudioController.PlayUI(AudioUI.UI_equip);
            // A tap is refused with a message while the selected team has an entry in the
            // operation or spot action lists. Otherwise the formation panel is hidden, this id is
            // recorded as the chosen card, and the formation list opens.
            if (GameData.listOperationAction.Exists(oa => oa.teamId == formationController.currentSelectedTeam) ||
                GameData.listSpotAction.Exists(sa => sa.friendlyTeamId == formationController.currentSelectedTeam))
            {
                CommonController.MessageBox(Data.GetLang(100038));
                return;
            }

            formationController.goFormation.SetActive(false);
            formationController.currentSelectedCharacterLabelId = id;
            formationController.listController.CreateList(ListType.formation, formationController.gameObject);
        }
    }
}
