/*
 * Bindable stroke settings that hold a color and a size, starting at ConstValue's start values
 * (black and 10).
 */
using DrawingBoard.Common;
using System.Windows.Media;

namespace DrawingBoard.Models
{
    public class SettingModel : BaseModel
    {
        private Color strokeColor = ConstValue.START_STROKE_COLOR;
        /// <summary>
        /// 色情報を取得または設定
        /// </summary>
        public Color StrokeColor
        {
            get { return strokeColor; }
            // Like every setter here, this one notifies even when the new value equals the old
            // one.
            set { strokeColor = value; ChangeProperty("StrokeColor"); }
        }

        private int strokeSize = ConstValue.START_STROKE_SIZE;
        /// <summary>
        /// サイズ情報を取得または設定
        /// </summary>
        public int StrokeSize
        {
            get { return strokeSize; }
            set { strokeSize = value; ChangeProperty("StrokeSize"); }
        }
    }
}
