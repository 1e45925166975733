/*
 * Draws a month calendar as a custom control: a title band with the month, year and previous- and
 * next-month buttons, a row of weekday names, a 7-by-6 grid of days padded with days of the
 * neighbouring months, and a bottom row showing today's date. OnPaint lays out the month of
 * SelectedDate and records the date it puts in each cell in dayGrid. Mouse handling,
 * GetDateFromPosition and UpdateDisplay read that grid back, so they reflect the last paint.
 * Marks, flags and holiday colouring for each cell come from subscribers to
 * OnGetDateFlagMarkHandler, which is raised while the cell is painted. Changing SelectedDate
 * raises OnSelectedDateChangeHandler, then repaints either the whole control or only the two
 * affected cells.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalviTor
{
    /// <summary>
    /// WXCalendar 的摘要说明。
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class WXCalendar : System.Windows.Forms.Control
    {
        #region Data Attributes
        public delegate void SelectedDateChangeEventHandler(object sender, SelectDateChangeEventArgs e);
        public delegate void GetDateFlagMarkEventHandler(object sender, GetDateFlagMarkEventArgs e);
        /// <summary>
        /// Backing delegates for the two events; the control reads them directly so it can test for
        /// null before raising.
        /// </summary>
        private SelectedDateChangeEventHandler m_SelectedDateChangeEventHandler;
        private GetDateFlagMarkEventHandler m_GetDateFlagMarkEventHandler;

        /// <summary>
        /// Carries the previous and new selection. It is raised before the control stores the new
        /// value, so reading SelectedDate inside a handler still returns oldDate.
        /// </summary>
        public class SelectDateChangeEventArgs : EventArgs
        {
            public DateTime oldDate;
            public DateTime newDate;

            public SelectDateChangeEventArgs(DateTime oldDate, DateTime newDate)
            {
                this.oldDate = oldDate;
                this.newDate = newDate;
            }
        }

        /// <summary>
        /// The OnGetDateFlagMarkHandler subscriber fills this in for one date: theDate is the
        /// input, and the other fields are read back after the call. Outputs the handler leaves
        /// untouched keep their defaults: null for holidayText and the zero value of each enum.
        /// </summary>
        public class GetDateFlagMarkEventArgs : EventArgs
        {
            // 输入参数
            public DateTime theDate;

            // 输出参数
            public DateFlag dateFlag;

            /// <summary>
            /// Any non-null value, even an empty string, makes OnPaint draw the day number in the
            /// holiday brush.
            /// </summary>
            public string holidayText;

            /// <summary>
            /// Picks an outline or filled ellipse or rectangle to draw behind the day number; None
            /// skips the shape.
            /// </summary>
            public DateMarkShape markShape;

            /// <summary>
            /// Colour of the shape. For the filled shapes it also decides whether the day text is
            /// drawn inverted.
            /// </summary>
            public Color markColor;

            public GetDateFlagMarkEventArgs(DateTime theDate)
            {
                this.theDate = theDate;
            }
        }

        /// <summary>
        /// Appearance settings. Each property setter below calls Invalidate, so the next paint uses
        /// the new value.
        /// </summary>
        private bool showEdge = true;
        private Color titleBackColor = SystemColors.ActiveCaption;
        private Color titleTextColor = Color.White;
        private Color monthBackColor = Color.White;
        private Color trailingTextColor = SystemColors.InactiveCaptionText;
        private Color flagNoteBackColor = Color.Navy;
        private Color flagNoteTextColor = Color.White;
        private Color flagImportantNoteBackColor = Color.Red;
        private Color flagImportantNoteTextColor = Color.White;

        [CategoryAttribute("Appearance")]
        public bool ShowEdge
        {
            get
            {
                return showEdge;
            }
            set
            {
                showEdge = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Size used when none is set. At 203 by 174 with the 30-pixel header, GridWidth is 29 and
        /// GridHeight is (174-30)/8 = 18.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(203, 174);
            }
        }

        /// <summary>
        /// These are static, so they hide the Control members of the same name rather than override
        /// them.
        /// </summary>
        public static Color DefaultBackColor
        {
            get
            {
                return SystemColors.Window;
            }
        }

        public static Color DefaultForeColor
        {
            get
            {
                return SystemColors.WindowText;
            }
        }

        [CategoryAttribute("Appearance")]
        public Color TitleBackColor
        {
            get
            {
                return titleBackColor;
            }
            set
            {
                titleBackColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color TitleTextColor
        {
            get
            {
                return titleTextColor;
            }
            set
            {
                titleTextColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color MonthBackColor
        {
            get
            {
                return monthBackColor;
            }
            set
            {
                monthBackColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color TrailingTextColor
        {
            get
            {
                return trailingTextColor;
            }
            set
            {
                trailingTextColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color FlagNoteBackColor
        {
            get
            {
                return flagNoteBackColor;
            }
            set
            {
                flagNoteBackColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color FlagNoteTextColor
        {
            get
            {
                return flagNoteTextColor;
            }
            set
            {
                flagNoteTextColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color FlagImportantNoteBackColor
        {
            get
            {
                return flagImportantNoteBackColor;
            }
            set
            {
                flagImportantNoteBackColor = value;
                Invalidate();
            }
        }


        [CategoryAttribute("Appearance")]
        public Color FlagImportantNoteTextColor
        {
            get
            {
                return flagImportantNoteTextColor;
            }
            set
            {
                flagImportantNoteTextColor = value;
                Invalidate();
            }
        }


        // Method
        public void ResetDate()
        {
            // Assigns the field, not the property, so no change event is raised and nothing is
            // invalidated; the display catches up on the next paint.
            selectedDate = DateTime.Today;
        }

        /// <summary>
        /// Drives every paint: the grid always shows the month that contains this date.
        /// </summary>
        private DateTime selectedDate = DateTime.Today;
        /// <summary>
        /// Pixel height of the title band; the grid rows share the height that remains.
        /// </summary>
        private int headerHeight = 30;
        /// <summary>
        /// Date painted in each cell, indexed [column, row]. Column 0 is Sunday and row 0 is the
        /// first day row. Only OnPaint writes it, so before the first paint every entry is
        /// default(DateTime).
        /// </summary>
        private DateTime[,] dayGrid = new DateTime[7, 6];

        /// <summary>
        /// Synchronized makes add and remove take a lock on this instance.
        /// </summary>
        public event SelectedDateChangeEventHandler OnSelectedDateChangeHandler
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_SelectedDateChangeEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_SelectedDateChangeEventHandler -= value;
            }
        }

        [CategoryAttribute("Behavior")]
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }

            set
            {
                // An equal value does nothing: no event and no repaint. The comparison covers the
                // full DateTime, including time of day.
                if (selectedDate != value)
                {
                    if (m_SelectedDateChangeEventHandler != null)
                    {
                        SelectDateChangeEventArgs scea = new SelectDateChangeEventArgs(selectedDate, value);
                        m_SelectedDateChangeEventHandler(this, scea);
                    }
                    // Keeps the old value so its cell can be repainted after the switch.
                    DateTime lastDate = selectedDate;

                    selectedDate = value;

                    // A different month or year shifts every cell and the header, so the whole
                    // control is repainted. Within the same month only the old and new cells are
                    // invalidated.
                    if (selectedDate.Month != lastDate.Month || selectedDate.Year != lastDate.Year)
                    {
                        Invalidate();
                        return;
                    }

                    // Both dates are in the displayed month, so both are on the last painted grid.
                    // UpdateDisplay invalidates their cells so the selection shading moves.
                    UpdateDisplay(lastDate);
                    UpdateDisplay(selectedDate);
                }
            }
        }

        [CategoryAttribute("Appearance")]
        public int HeaderHeight
        {
            get
            {
                return headerHeight;
            }
            set
            {
                // Also changes GridHeight, because the rows share Height minus this value.
                headerHeight = value;
                Invalidate();
            }
        }

        [CategoryAttribute("Appearance")]
        public int GridWidth
        {
            get
            {
                // Integer division leaves any remainder unused at the right edge. For example, a
                // width of 200 gives 28 per column and leaves 4 pixels.
                return Width / 7;
            }
        }

        [CategoryAttribute("Appearance")]
        public int GridHeight
        {
            get
            {
                // Eight equal rows sit below the header: the weekday names, six day rows and the
                // Today row. Example: (174 - 30) / 8 = 18.
                return (Height - HeaderHeight) / 8;
            }
        }

        private bool ColorNeedInvert(Color color)
        {
            // A colour counts as dark when R+G+B is below 384, which is three channels of 128.
            // Navy (0,0,128) sums to 128 and is dark; White sums to 765 and is not.
            return (color.R + color.G + color.B < 3 * 128);
        }

        private Color GetInvColor(Color color)
        {
            // Complements each channel and gives full opacity: Black becomes White, and
            // (200,100,0) becomes (55,155,255).
            return Color.FromArgb(255 - color.R, 255 - color.G, 255 - color.B);
        }
        #endregion

        // Method      

        public event GetDateFlagMarkEventHandler OnGetDateFlagMarkHandler
        {
            // Raised for every painted cell to ask for its mark, flag and holiday text; add and
            // remove lock on this instance.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_GetDateFlagMarkEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_GetDateFlagMarkEventHandler -= value;
            }
        }

        /// <summary>
        /// 绘制相应的标记形状
        /// </summary>
        private bool DrawMarkBackground(Graphics g, int col, int row)
        {
            // Returns true only when a filled shape in a dark colour was drawn, which tells the
            // caller to switch to the inverted text brush. Outline shapes and having no subscriber
            // both return false. row is 1-based, as in OnPaint, and becomes the 0-based dayGrid
            // row here, so dayGrid must already hold this cell's date.
            bool invert = false;
            if (m_GetDateFlagMarkEventHandler != null)
            {
                GetDateFlagMarkEventArgs gdfmea
                        = new GetDateFlagMarkEventArgs(dayGrid[col, row - 1]);
                m_GetDateFlagMarkEventHandler(this, gdfmea);
                if (gdfmea.markShape == DateMarkShape.None)
                {
                    return false;
                }

                Rectangle rect = GetDayGridRect(col, row - 1);
                // Shrinks the shape by 2 pixels on each side so marks in neighbouring cells don't
                // touch.
                rect.Inflate(-2, -2);

                if (gdfmea.markShape == DateMarkShape.Ellipse)
                {
                    using (Pen pen = new Pen(gdfmea.markColor))
                        g.DrawEllipse(pen, rect);
                }
                else if (gdfmea.markShape == DateMarkShape.EllipseFill)
                {
                    using (SolidBrush brush = new SolidBrush(gdfmea.markColor))
                        g.FillEllipse(brush, rect);
                    invert = ColorNeedInvert(gdfmea.markColor);
                }
                else if (gdfmea.markShape == DateMarkShape.Rect)
                {
                    using (Pen pen = new Pen(gdfmea.markColor))
                        g.DrawRectangle(pen, rect);
                }
                else if (gdfmea.markShape == DateMarkShape.RectFill)
                {
                    using (SolidBrush brush = new SolidBrush(gdfmea.markColor))
                        g.FillRectangle(brush, rect);
                    invert = ColorNeedInvert(gdfmea.markColor);
                }
            }
            return invert;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Semi-transparent green (alpha 80) for the small dot drawn beside flagged days.
            Brush noteBrush = new SolidBrush(Color.FromArgb(80, Color.Green));

            Brush textBrush = new SolidBrush(ForeColor);
            Brush trailingTextBrush = new SolidBrush(TrailingTextColor);
            Brush noteTextBrush = new SolidBrush(Color.Red);
            Brush holidayTextBrush = new SolidBrush(Color.Green);

            // The inverted brushes are used for text that sits on a dark filled mark.
            Brush invTextBrush = new SolidBrush(GetInvColor(ForeColor));
            Brush invTrailingTextBrush = new SolidBrush(GetInvColor(TrailingTextColor));

            Graphics g = e.Graphics;

            // 绘制日历背景、头部
            g.FillRectangle(new SolidBrush(monthBackColor), 0, 0, Width, Height);//日历背景
            g.FillRectangle(new SolidBrush(TitleBackColor), 0, 0, Width, HeaderHeight);//头部背景

            // 绘制头部文字
            string text = SelectedDate.ToString("y");
            // The title is drawn in a bold copy of the control's font. Its text comes from the
            // standard "y" year-month pattern, so it follows the current culture.
            System.Drawing.Font font = new System.Drawing.Font(Font, Font.Style | FontStyle.Bold);
            StringFormat strFmt = new StringFormat();
            strFmt.Alignment = StringAlignment.Center;
            // strFmt centres text in both directions and is reused for every cell, the Today row
            // and the arrows.
            strFmt.LineAlignment = StringAlignment.Center;
            g.DrawString(text, font, new SolidBrush(TitleTextColor), new RectangleF(0, 0, Width, HeaderHeight), strFmt);

            // 绘制星期
            string[] dayOfWeek = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            for (int i = 0; i < dayOfWeek.Length; i++)
            {
                // Weekday names fill the first grid row, just under the header. Column 0 is
                // Sunday, which matches the numbering of DayOfWeek.
                RectangleF rectF = new RectangleF(i * GridWidth, HeaderHeight, GridWidth, GridHeight);

                font = new System.Drawing.Font(Font, Font.Style);
                g.DrawString(dayOfWeek[i], font, new SolidBrush(TitleBackColor), rectF, strFmt);
            }
            // 绘制头部底线
            g.DrawLine(new Pen(TitleBackColor), new Point(2, HeaderHeight + GridHeight - 1), new Point(Width - 2, HeaderHeight + GridHeight - 1));



            // 计算天数
            int[] theDaysOfMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            // theDaysOfMonth is indexed by month from 0. February gets 29 days when the selected
            // year is a leap year. This also fits the neighbouring months, because only January
            // and March border February within the same year.
            int theYear = SelectedDate.Year;
            int theMonth = SelectedDate.Month;
            int theDay = SelectedDate.Day;
            if (DateTime.IsLeapYear(theYear)) // 润年
            {
                theDaysOfMonth[1]++;
            }

            DateTime thisMonthBegin = new DateTime(theYear, theMonth, 1);
            // 0 for Sunday through 6 for Saturday; this is also the column of the 1st.
            int theBeginDayOfWeek = (int)thisMonthBegin.DayOfWeek;

            // From here theMonth is 0-based to match theDaysOfMonth; the DateTime constructions
            // below add 1 back.
            theMonth--;

            int theYearOfLastMonth = theYear;
            int theMonthOfLastMonth;
            // The month before January is December of the previous year.
            if (theMonth == 0)
            {
                theMonthOfLastMonth = 11;
                theYearOfLastMonth--;
            }
            else
            {
                theMonthOfLastMonth = theMonth - 1;
            }

            int lastDayOfLastMonth = theDaysOfMonth[theMonthOfLastMonth];
            // First trailing day, chosen so the previous month fills columns 0 to
            // theBeginDayOfWeek-1. Example: March 2024 starts on a Friday (5) and February 2024
            // has 29 days, so 29-5+1 = 25, and days 25 to 29 fill columns 0 to 4.
            int startDayShowInLeft = lastDayOfLastMonth - theBeginDayOfWeek + 1;

            // A month that starts on Sunday would get no trailing days. Instead, a full week of
            // the previous month fills row 1 and the month begins on row 2. With a 30-day previous
            // month, 31 becomes 24, which shows days 24 to 30.
            if (startDayShowInLeft == lastDayOfLastMonth + 1)
            {
                startDayShowInLeft -= 7;
            }

            // theRow is 1-based while painting; each cell is stored at dayGrid[theCol, theRow -
            // 1].
            int theCol = 0;
            int theRow = 1;


            // 左部最近的一个月
            for (int i = startDayShowInLeft; i <= lastDayOfLastMonth; i++)
            {
                Brush theBrush = trailingTextBrush;
                DateTime dayItem = new DateTime(theYearOfLastMonth, theMonthOfLastMonth + 1, i);
                // The date must be stored before DrawMarkBackground runs, because that method
                // reads it back from dayGrid.
                dayGrid[theCol, theRow - 1] = dayItem;

                bool back = DrawMarkBackground(g, theCol, theRow);
                if (back == true)
                {
                    theBrush = invTrailingTextBrush;
                }

                Rectangle rect = GetDayGridRect(theCol, theRow - 1);
                string theText = i.ToString();

                bool hasNote = false;

                // Raised again for the same date, separately from the call inside
                // DrawMarkBackground. Holiday text wins the brush over an important-note flag, and
                // any flag other than None adds the dot.
                if (m_GetDateFlagMarkEventHandler != null)
                {
                    GetDateFlagMarkEventArgs gdfmea
                            = new GetDateFlagMarkEventArgs(dayItem);
                    m_GetDateFlagMarkEventHandler(this, gdfmea);
                    if (gdfmea.holidayText != null)
                    {
                        theBrush = holidayTextBrush;
                    }
                    else if (gdfmea.dateFlag == DateFlag.ImportantNote)
                    {
                        theBrush = noteTextBrush;
                    }

                    if (gdfmea.dateFlag != DateFlag.None)
                    {
                        hasNote = true;
                    }
                }

                // Today's date is drawn bold wherever it falls, including the trailing cells.
                if (dayItem == DateTime.Today)
                {
                    font = new System.Drawing.Font(Font, FontStyle.Bold);
                }
                else
                {
                    font = Font;
                }
                g.DrawString(theText, font, theBrush, rect, strFmt);
                if (hasNote)
                {
                    // The 3x3 dot sits near the right edge, centred vertically. For a
                    // 29-pixel-wide cell at x=0, centerX is 23 and the dot covers x 21 to 23.
                    int centerY = rect.Height / 2 + rect.Top;
                    int centerX = rect.Left + rect.Width - 6;
                    g.FillRectangle(noteBrush, centerX - 2, centerY - 2, 3, 3);
                }

                theCol++;
            }



            // The current month starts in its weekday's column on row 1, or on row 2 when the
            // previous month took the whole first row.
            theRow = 1;
            theCol = theBeginDayOfWeek;
            int theDayNumber = 1;

            if (theBeginDayOfWeek == 0)
            {
                theRow = 2;
            }

            // Runs once for each day of the month; after Saturday the column wraps to the next
            // row.
            do
            {
                Brush theBrush = textBrush;

                DateTime dayItem = new DateTime(theYear, theMonth + 1, theDayNumber);
                dayGrid[theCol, theRow - 1] = dayItem;

                bool back = DrawMarkBackground(g, theCol, theRow);
                if (back == true)
                {
                    theBrush = invTextBrush;
                }

                Rectangle rect = GetDayGridRect(theCol, theRow - 1);
                string theText = theDayNumber.ToString();

                bool hasNote = false;

                if (m_GetDateFlagMarkEventHandler != null)
                {
                    GetDateFlagMarkEventArgs gdfmea = new GetDateFlagMarkEventArgs(dayItem);
                    m_GetDateFlagMarkEventHandler(this, gdfmea);
                    if (gdfmea.holidayText != null)
                    {
                        theBrush = holidayTextBrush;
                    }
                    else if (gdfmea.dateFlag == DateFlag.ImportantNote)
                    {
                        theBrush = noteTextBrush;
                    }

                    if (gdfmea.dateFlag != DateFlag.None)
                    {
                        hasNote = true;
                    }
                }

                if (dayItem == DateTime.Today)
                {
                    font = new System.Drawing.Font(Font, FontStyle.Bold);
                }
                else
                {
                    font = Font;
                }
                g.DrawString(theText, font, theBrush, rect, strFmt);
                if (hasNote)
                {
                    int centerY = rect.Height / 2 + rect.Top;
                    int centerX = rect.Left + rect.Width - 6;
                    g.FillRectangle(noteBrush, centerX - 2, centerY - 2, 3, 3);
                }

                // Only cells of the current month can show the selection. It is a faint (alpha 32)
                // fill of ForeColor, inset 6 pixels across and 2 down, painted over the text.
                if (theDayNumber == theDay)
                {
                    int padX = 6;
                    int padY = 2;
                    rect.Inflate(-padX, -padY);
                    Color dtInvCol = Color.FromArgb(32, ForeColor.R, ForeColor.G, ForeColor.B);
                    g.FillRectangle(new SolidBrush(dtInvCol), rect);
                }

                theDayNumber++;
                theCol++;

                if (theCol == 7)
                {
                    theCol = 0;
                    theRow++;
                }
            }
            while (theDayNumber <= theDaysOfMonth[theMonth]);

            // 右部最近的一个月
            int theMonthOfNextMonth = theMonth + 1;
            // theMonthOfNextMonth is 0-based like theMonth; December rolls over to January of the
            // next year.
            int theYearOfNextMonth = theYear;
            if (theMonthOfNextMonth == 12)
            {
                theMonthOfNextMonth = 0;
                theYearOfNextMonth++;
            }
            theDayNumber = 1;
            // Fills the remaining cells up to row 6 with the next month, so all 42 dayGrid entries
            // are rewritten on every paint. theCol wraps before reaching 7, so the row bound alone
            // ends the loop.
            while (theRow <= 6 && theCol <= 7)
            {
                Brush theBrush = trailingTextBrush;
                DateTime dayItem = new DateTime(theYearOfNextMonth, theMonthOfNextMonth + 1, theDayNumber);
                dayGrid[theCol, theRow - 1] = dayItem;
                bool back = DrawMarkBackground(g, theCol, theRow);
                if (back == true)
                {
                    theBrush = invTrailingTextBrush;
                }

                Rectangle rect = GetDayGridRect(theCol, theRow - 1);
                string theText = theDayNumber.ToString();

                bool hasNote = false;

                if (m_GetDateFlagMarkEventHandler != null)
                {
                    GetDateFlagMarkEventArgs gdfmea = new GetDateFlagMarkEventArgs(dayItem);
                    m_GetDateFlagMarkEventHandler(this, gdfmea);
                    if (gdfmea.holidayText != null)
                    {
                        theBrush = holidayTextBrush;
                    }
                    else if (gdfmea.dateFlag == DateFlag.ImportantNote)
                    {
                        theBrush = noteTextBrush;
                    }

                    if (gdfmea.dateFlag != DateFlag.None)
                    {
                        hasNote = true;
                    }
                }

                if (dayItem == DateTime.Today)
                {
                    font = new System.Drawing.Font(Font, FontStyle.Bold);
                }
                else
                {
                    font = Font;
                }
                g.DrawString(theText, font, theBrush, rect, strFmt);
                if (hasNote)
                {
                    int centerY = rect.Height / 2 + rect.Top;
                    int centerX = rect.Left + rect.Width - 6;
                    g.FillRectangle(noteBrush, centerX - 2, centerY - 2, 3, 3);
                }

                theCol++;
                if (theCol == 7)
                {
                    theCol = 0;
                    theRow++;
                }
                theDayNumber++;
            }

            string strToday = "Today: " + DateTime.Today.ToShortDateString();
            // Row 7 is the Today row. Its rectangle is the same one GetTodayRect returns for mouse
            // testing.
            theRow = 7;

            font = new System.Drawing.Font(Font, FontStyle.Bold);

            g.DrawString(strToday, font, new SolidBrush(ForeColor), new Rectangle(0, HeaderHeight + theRow * GridHeight, Width, GridHeight), strFmt);

            if (ShowEdge)
            {
                // The border is drawn after the contents so no cell covers it.
                ControlPaint.DrawBorder3D(g, new Rectangle(0, 0, Width, Height), Border3DStyle.Sunken);
            }

            // Glyphs drawn in the Wingdings font into the two arrow rectangles, which TestArrowId
            // also tests for clicks.
            char[] charSetArrow = { 'ç', 'è' };
            font = new System.Drawing.Font("Wingdings", 8.0f);
            g.DrawString(charSetArrow[0].ToString(), font, new SolidBrush(TitleTextColor), GetArrowRect(1), strFmt);
            g.DrawString(charSetArrow[1].ToString(), font, new SolidBrush(TitleTextColor), GetArrowRect(2), strFmt);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // In the designer, mouse movement leaves the cursor alone and skips base handling.
            if (DesignMode)
            {
                return;
            }
            int arrowId = TestArrowId(e.X, e.Y);
            Point smallDay = TestSmallDayGrid(e.X, e.Y);
            bool today = TestTodayRect(e.X, e.Y);
            // Shows a hand cursor over anything clickable: an arrow, the inner area of a day cell,
            // or the Today row.
            if (arrowId != 0 || (smallDay.X != -1 && smallDay.Y != -1) || today)
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        public bool GetDateFromPosition(int x, int y, out DateTime date)
        {
            // Uses the inset hit area, so points in the 3-pixel margins between columns, or
            // outside the grid, report false with DateTime.MinValue. The date returned is whatever
            // the last paint put in that cell.
            Point pt = TestSmallDayGrid(x, y);
            if (pt.X == -1 || pt.Y == -1)
            {
                date = DateTime.MinValue;
                return false;
            }
            else
            {
                date = dayGrid[pt.X, pt.Y];
            }

            return true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            int arrowId = TestArrowId(e.X, e.Y);
            Point smallDay = TestSmallDayGrid(e.X, e.Y);
            bool today = TestTodayRect(e.X, e.Y);
            // Arrows are checked first; they sit in the header, so they never overlap a day cell.
            if (arrowId != 0) // 上一个或下一个月
            {
                int[] dayofMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
                int theYear = SelectedDate.Year;
                int theMonth = SelectedDate.Month;
                int theDay = SelectedDate.Day;
                // Using the current year for February is enough, because February is only reached
                // from January or March of the same year.
                if (DateTime.IsLeapYear(theYear)) // 润年
                {
                    dayofMonth[1]++;
                }

                if (arrowId == 1) // 上一个月
                {
                    theMonth--;
                    if (theMonth == 0)
                    {
                        theMonth = 12;
                        theYear--;
                    }
                }
                else if (arrowId == 2) // 下一个月
                {
                    theMonth++;
                    if (theMonth == 13)
                    {
                        theMonth = 1;
                        theYear++;
                    }
                }

                // Clamps the day so the new date exists: going back from 31 March 2024 gives 29
                // February 2024.
                if (theDay > dayofMonth[theMonth - 1])
                {
                    theDay = dayofMonth[theMonth - 1];
                }
                SelectedDate = new DateTime(theYear, theMonth, theDay);
            }
            else if (smallDay.X != -1 && smallDay.Y != -1)
            {
                // A trailing cell selects a date in another month, so the setter repaints the
                // whole control.
                DateTime theDate = dayGrid[smallDay.X, smallDay.Y];
                SelectedDate = theDate;
            }
            else if (today)
            {
                SelectedDate = DateTime.Today;
            }
            base.OnMouseUp(e);
        }

        public void UpdateDisplay(DateTime theDate)
        {
            // Invalidates each cell whose painted date equals theDate exactly, time of day
            // included. A date that is not on the last painted grid invalidates nothing. The
            // actual drawing happens later in OnPaint.
            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 6; row++)
                {
                    if (dayGrid[col, row] == theDate)
                    {
                        Invalidate(GetDayGridRect(col, row));
                    }
                }
            }
        }

        private Rectangle GetDayGridRect(int col, int row)
        {
            // row counts the day rows from 0, and the +1 skips the weekday-name row. With 29x18
            // cells and a 30-pixel header, cell (2,0) starts at x 58, y 48.
            return new Rectangle(col * GridWidth, (row + 1) * GridHeight + HeaderHeight, GridWidth, GridHeight);
        }

        private Point TestDayGrid(int x, int y)
        {
            // Hit test on the full cell, returning (column, row), or (-1, -1) when no cell
            // contains the point.
            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 6; row++)
                {
                    if (IsPointInRect(GetDayGridRect(col, row), x, y))
                    {
                        return new Point(col, row);
                    }
                }
            }
            return new Point(-1, -1);
        }

        private bool IsPointInRect(Rectangle rect, int x, int y)
        {
            // Right and bottom edges are excluded, so a point on a shared border belongs to only
            // one cell.
            return x >= rect.Left && x < rect.Right && y >= rect.Top && y < rect.Bottom;
        }

        private Rectangle GetArrowRect(int id)
        {
            int width = Width;
            int height = HeaderHeight;
            const int arrowSize = 20;
            if (id == 1) // last
            {
                // Previous-month arrow: 20 pixels square, 10 pixels from the left, centred in the
                // header. With HeaderHeight 30 it spans y 5 to 25.
                return new Rectangle(10, (height - arrowSize) / 2, arrowSize, arrowSize);
            }
            else if (id == 2) // next
            {
                // Next-month arrow: ends 10 pixels before the right edge.
                return new Rectangle(width - 30, (height - arrowSize) / 2, arrowSize, arrowSize);
            }
            // Any other id gets a 10x10 rectangle at the origin.
            return new Rectangle(0, 0, 10, 10);
        }

        private int TestArrowId(int x, int y)
        {
            if (IsPointInRect(GetArrowRect(1), x, y))
            {
                return 1;
            }
            else if (IsPointInRect(GetArrowRect(2), x, y))
            {
                return 2;
            }
            // 0 means the point is on neither arrow.
            return 0;
        }

        private Rectangle GetSmallDayGridRect(int Col, int Row)
        {
            const int padX = 3;
            // Same cell as GetDayGridRect but 3 pixels narrower on each side, so clicks near
            // column borders select nothing.
            return new Rectangle(Col * GridWidth + padX, (Row + 1) * GridHeight + HeaderHeight, GridWidth - 2 * padX, GridHeight);
        }

        private Point TestSmallDayGrid(int x, int y)
        {
            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 6; row++)
                {
                    if (IsPointInRect(GetSmallDayGridRect(col, row), x, y))
                    {
                        return new Point(col, row);
                    }
                }
            }
            return new Point(-1, -1);
        }

        private Rectangle GetTodayRect()
        {
            // Eighth row below the header, spanning the full width.
            return new Rectangle(0, HeaderHeight + GridHeight * 7, Width, GridHeight);
        }

        private bool TestTodayRect(int x, int y)
        {
            return IsPointInRect(GetTodayRect(), x, y);
        }
    }


}
