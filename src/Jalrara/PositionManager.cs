/*
 * Maps board cells and hand slots to world positions. Cells are 1.01 units apart with cell (0,0)
 * centred at (-2,-2), so convertPosition(4,4) gives (2.04, 2.04). Hand slots sit at y -3.8 with x
 * at -1.6, 0 or 1.6, and balloons use the same x at y -2.8.
 */
using UnityEngine;

namespace Jalrara
{
    public class PositionManager : MonoBehaviour
    {

        public static readonly int MAX_COL = 5;
        public static readonly int MAX_ROW = 5;
        /// <summary>
        /// Set to 25 only in Start; reads made before Start see 0.
        /// </summary>
        public static int MAX_PANEL_COUNT;

        float DEFAULT_BLOCK_SCALE = 1.01f;




        void Start()
        {
            MAX_PANEL_COUNT = MAX_COL * MAX_ROW;
        }


        public Vector3 convertHandPosition(Panel.HAND_POS handPos)
        {
            float x = 0;
            float y = -3.8f;

            // CENTER and any other slot value map to x 0.
            switch (handPos)
            {
                case Panel.HAND_POS.LEFT:
                    x = -1.6f;
                    break;

                case Panel.HAND_POS.RIGHT:
                    x = 1.6f;
                    break;
                default:
                    x = 0;
                    break;
            }
            return new Vector3(x, y, 0);
        }


        public Vector3 convertBalloonPosition(Panel.HAND_POS handPos)
        {
            Vector3 pos = convertHandPosition(handPos);


            float y = -2.8f;
            pos = new Vector3(pos.x, y, pos.z);
            return pos;
        }

        public Vector3 convertPosition(int col_pos, int row_pos)
        {
            return new Vector3(_convertPositionX(col_pos), _convertPositionY(row_pos), 0);
        }



        float _convertPositionX(int col_pos)
        {
            return (col_pos * _getBlockWidth()) + (_getBlockMostLeftX());
        }

        float _convertPositionY(int row_pos)
        {
            return (row_pos * _getBlockHeight()) + (_getBlockMostBottomY());
        }


        /// <summary>
        /// 縦盤の高さを取得です。
        /// </summary>
        float _getBlockHeight()
        {
            return DEFAULT_BLOCK_SCALE;
        }

        float _getBlockWidth()
        {
            return DEFAULT_BLOCK_SCALE;
        }
        float _getBlockMostLeftX()
        {
            return -2f;
        }

        float _getBlockMostBottomY()
        {
            return -2f;
        }





    }
}
