/*
 * Draws a coloured rectangle over a block of board cells, scaled and centred from the board's
 * world size and grid. Init must run first. SetRect sets the size before the position that depends
 * on it.
 */
using UnityEngine;

public class DormBoardHighlightGrid : MonoBehaviour {
    private const float UNIT_SCALE = 16.667f; //將1格放大至333的相當於16.6667，原點在中心

    public DormFurnitureBoardController board;
    public DormFurnitureController fuController;

    public SpriteRenderer spriteRenderer;
    private BoardVector size = new BoardVector(1, 1);

    public void Init(DormFurnitureBoardController board) {
        this.board = board;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetColor(Color color) {
        spriteRenderer.color = color;
    }

    public void SetSize(BoardVector size) {
        this.size = size;
        // Scale is cells times UNIT_SCALE times world size per cell; 2 cells on a board 10 wide
        // with 20 columns give 16.667.
        transform.localScale = new Vector3(size.x * UNIT_SCALE * board.width / board.gridWidth, size.y * UNIT_SCALE * board.height / board.gridHeight, 1);
    }

    public void SetPosition(BoardVector pos) {
        // Centre is the midpoint of the world positions of the rectangle's start cell and the cell
        // just past its far corner.
        transform.position = (board.GetWorldPosition(pos) + board.GetWorldPosition(new BoardVector(pos.x+size.x, pos.y + size.y))) / 2;
    }

    public void SetRect(BoardRect rect) {
        SetSize(new BoardVector(rect.width, rect.height));
        SetPosition(new BoardVector(rect.x, rect.y));
    }

    public void Destroy() {
        Destroy(gameObject);
    }
}
