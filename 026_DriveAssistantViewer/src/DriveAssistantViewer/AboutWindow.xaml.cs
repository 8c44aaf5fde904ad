/*
 * Shows the about dialog: it displays the major and minor parts of the executable's file version,
 * takes its header text from the owner's title, and can be dragged with the mouse. OnMouseDown
 * records the screen cursor position and window position and sets currentCursor to Arrow, which
 * serves as the "dragging" flag. OnMouseMove then shifts the window by the cursor delta scaled by
 * UITool.getDisplayScaling, and OnMouseUp clears the flag. OnActivated applies a one-time scale
 * passed in Tag, then places the dialog relative to Owner.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using FenroNor.util;

namespace DriveAssistantViewer
{
    public partial class AboutWindow : Window
    {
        /* ユーザ操作用カーソル */
        private Cursor currentCursor;

        /* ドラッグ開始位置 */
        private Point pos;
        /* ドラッグ開始時 ウィンドウ位置 left */
        private double orgLeft;
        /* ドラッグ開始時 ウィンドウ位置 top */
        private double orgTop;


        /**
         * aboutダイアログクラスのコンストラクタ
         */
        public AboutWindow()
        {
            InitializeComponent();             

            string[] version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.Split(new Char[] {'.'});
            lblVersion.Content = "Version " + version[0] + "." + version[1];
        }

        /**
         * OKボタンのクリックハンドラ
         * ダイアログを閉じる
         */ 
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            Close();         
        }

        /* ===================================================================== */
        /* マウスドラッグによるウィンドウの移動 */

        /**
         * マウスボタン押下イベントハンドラ
         * ドラッグ開始時のカーソル位置をセットしておく
         */
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            /* カーソルを通常に戻しておく */
            currentCursor = Cursors.Arrow;

            /* 現在のカーソル位置を記録しておく */
            pos = this.PointToScreen(Mouse.GetPosition(this));

            /* 現在のウィンドウ位置を記録しておく */
            orgLeft = this.Left;
            // These saved values are the fixed baseline that every later OnMouseMove measures its
            // offset from.
            orgTop = this.Top;
        }

        /**
         * マウスボタン上げイベントハンドラ
         * ドラッグ動作いったん終了
         */ 
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            /* マウスカーソルをキャプチャ解除 */
            Mouse.Capture(null);

            /* カーソルをデフォルトへ戻す */
            currentCursor = null;
        }

        /**
         * マウスカーソル移動イベントハンドラ
         * マウスボタン押下時はドラッグ操作中が、その移動量を反映してウィンドウを移動させる
         */
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            /* ウィンドウ上でのカーソル形状を取得する */
            this.Cursor = getCursor(e.GetPosition(this));

            /* マウスボタン押下状態での動作？ */
            if (currentCursor == Cursors.Arrow)
            {
                /* 移動量を計算してウィンドウ位置を更新する */
                Point tmppos = this.PointToScreen(Mouse.GetPosition(this));

                // If the screen position has not changed, nothing is updated.
                if( tmppos != pos )
                {
                    Point winLocatinScale = UITool.getDisplayScaling(this.Owner);

                    // The screen delta is in device pixels and is divided by the display scaling
                    // to get Left/Top units, e.g. 150 pixels at scale 1.5 moves Left by 100.
                    double left = orgLeft + ((tmppos.X - pos.X) / winLocatinScale.X);
                    double top = orgTop + ((tmppos.Y - pos.Y) / winLocatinScale.Y);
                    // Left and Top are clamped so the window is never placed at negative
                    // coordinates.
                    if (left < 0) { left = 0; }
                    if (top < 0) { top = 0; }
                    this.Left = left;
                    this.Top = top;
                }
            }
        }

        /* ===================================================================== */

        /**
         * ウィンドウアクティベートハンドラ
         */
        private void OnActivated(object sender, EventArgs e)
        {
            /* モニタ解像度とウィンドウピクセルの表示倍率が異なる場合の拡大率を設定する */
            if( this.Tag != null )
            {
                try
                {
                    // Tag must hold a boxed double; any other type throws, and the empty catch
                    // then skips the scaling.
                    double scale = (double)this.Tag;

                    /* ウィンドウ全体に拡大レンダリングを適用する */
                    ScaleTransform scaleTransform = new ScaleTransform(scale, scale, 0, 0);
                    this.windowGrid.RenderTransform = scaleTransform;

                    /* ウィンドウサイズを拡大レンダリングした本来のピクセル幅まで拡大する */
                    this.Width = this.ActualWidth * scale;
                    // The window grows to the scaled content size, e.g. an ActualWidth of 400 at
                    // scale 1.25 becomes 500.
                    this.Height = this.ActualHeight * scale;

                    /* レイアウトを更新する */
                    this.UpdateLayout();
                }
                catch( Exception ) { }

                // Clearing Tag keeps the scaling from being applied again on later activations,
                // where it would compound.
                this.Tag = null;
            }

            Point winLocatinScale = UITool.getDisplayScaling(this.Owner);

            /**
             * ウィンドウの表示位置を設定する
             * 親ウィンドウとの関係性から 横位置：親ウィンドウの中央 縦位置：親ウィンドウの上部（＋150） となる。
             */
            Point mbp = Owner.PointToScreen(new Point(0, 0));
            // The owner's left edge in scaled units plus half its width, minus half this window's
            // width, centres the dialog horizontally over the owner. Because this runs on every
            // activation, the position is reset each time the dialog is re-activated.
            this.Left = ((mbp.X / winLocatinScale.X) + (Owner.ActualWidth / 2)) - (this.ActualWidth / 2);
            this.Top = (mbp.Y / winLocatinScale.Y) + 150;
            this.header.Content = this.Owner.Title;
        }

        /**
         * カーソル位置に応じたカーソル形状を返す
         */
        private Cursor getCursor(Point pos)
        {
            // The result is Arrow for every position, so OnMouseMove always sets the Arrow cursor.
            return Cursors.Arrow;
        }
    }
}
