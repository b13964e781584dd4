/*
 * Builds a vertical menu driven by menu input and dispatches its items' callbacks.
 * MenuItemContainer.Update runs each frame. It moves the selection past hidden items, handles
 * cancel and select, then runs the selected item's OnUpdate. That OnUpdate is how the integer,
 * enumeration and boolean items change value on left and right input. Draw stacks the visible
 * items top to bottom, through a caller-supplied OnDrawItem or DefaultDraw. Sounds go through the
 * static MenuEventManager.Handler, which does nothing until a MenuSoundEvents subclass is
 * assigned, and each container can mute them with MySilenceIsGolden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using IxsaTix;

namespace IxsaTix
{
    /// <summary>
    /// Up and down pass the old and new selected index plus the total item count, so a subclass can
    /// vary the sound by position.
    /// </summary>
    public class MenuSoundEvents
    {
        // noop by default
        public virtual void TriggerMenuSelect()
        {
        }
        public virtual void TriggerMenuCancel()
        {
        }
        public virtual void TriggerMenuUp(int OldIndex, int NewIndex, int NumIndices)
        {
        }
        public virtual void TriggerMenuDown(int OldIndex, int NewIndex, int NumIndices)
        {
        }
    }
    public class MenuEventManager
    {
        /// <summary>
        /// Every container's sounds go through this one instance, so replacing it redirects all of
        /// them at once; the static triggers call it without a null check.
        /// </summary>
        public static MenuSoundEvents Handler = new MenuSoundEvents();
        public static void TriggerMenuSelect()
        {
            MenuEventManager.Handler.TriggerMenuSelect();
        }
        public static void TriggerMenuCancel()
        {
            MenuEventManager.Handler.TriggerMenuCancel();
        }
        public static void TriggerMenuUp(int OldIndex, int NewIndex, int NumIndices)
        {
            MenuEventManager.Handler.TriggerMenuUp(OldIndex, NewIndex, NumIndices);
        }
        public static void TriggerMenuDown(int OldIndex, int NewIndex, int NumIndices)
        {
            MenuEventManager.Handler.TriggerMenuDown(OldIndex, NewIndex, NumIndices);
        }
    }

    public class MenuItem
    {
        public delegate void MenuItemEvent(MenuItem mi);
        public delegate bool MenuItemEventQuery(MenuItem mi);

        public object Tag = null;
        public string Text = "";
        public MenuItemEvent OnItemSelected = null;
        /// <summary>
        /// When null the item counts as visible; otherwise it is asked each time, so an item can
        /// appear or disappear without leaving the list.
        /// </summary>
        public MenuItemEventQuery OnIsItemVisible = null;
        /// <summary>
        /// The container runs this every frame, and only while this item is selected.
        /// </summary>
        public MenuItemEvent OnUpdate = null;

        public MenuItem()
        {
        }

        public MenuItem(string _text, MenuItemEvent _handler)
        {
            Text = _text;
            OnItemSelected = _handler;
        }

        public MenuItem(string _text, string description, MenuItemEvent _handler)
        {
            Text = _text;
            OnItemSelected = _handler;
        }

        public bool IsVisible
        {
            get { return (OnIsItemVisible == null ? true : OnIsItemVisible(this)); }
        }
    }

    public class UpdateIntegerMenuItem : MenuItem
    {
        public MenuItemEvent OnValueChanged = null;
        protected int MyValue;
        protected int MyChangeIncrement;
        protected int MyMinValue;
        protected int MyMaxValue;

        public int Value
        {
            get { return MyValue; }
        }

        /// <summary>
        /// The default is stored as given, without clamping to MinValue and MaxValue.
        /// </summary>
        public UpdateIntegerMenuItem(int DefaultValue, int MinValue, int MaxValue, int ChangeIncrement)
        {
            OnUpdate = new MenuItemEvent(MyUpdate);
            MyValue = DefaultValue;
            MyMinValue = MinValue;
            MyMaxValue = MaxValue;
            MyChangeIncrement = ChangeIncrement;
        }
        public UpdateIntegerMenuItem(int DefaultValue, int MinValue, int MaxValue, int ChangeIncrement, MenuItemEvent ChangeHandler)
        {
            OnUpdate = new MenuItemEvent(MyUpdate);
            MyValue = DefaultValue;
            MyMinValue = MinValue;
            MyMaxValue = MaxValue;
            MyChangeIncrement = ChangeIncrement;
            OnValueChanged = ChangeHandler;
        }

        /// <summary>
        /// Left lowers and right raises the value by the increment, clamped to the range.
        /// OnValueChanged fires on every press, even when the clamp leaves the value unchanged.
        /// Example: min 0, increment 3, value 5: left gives 2, a second left gives -1, clamped to
        /// 0, and a further left still reports a change at 0.
        /// </summary>
        private void MyUpdate(MenuItem self)
        {
            if (SharedGlobals.IM.IsMenuLeft(null))
            {
                MyValue -= MyChangeIncrement;
                if (MyValue < MyMinValue)
                {
                    MyValue = MyMinValue;
                }
                if (OnValueChanged != null)
                {
                    OnValueChanged(self);
                }
            }
            else if (SharedGlobals.IM.IsMenuRight(null))
            {
                MyValue += MyChangeIncrement;
                if (MyValue > MyMaxValue)
                {
                    MyValue = MyMaxValue;
                }
                if (OnValueChanged != null)
                {
                    OnValueChanged(self);
                }
            }
        }
    }

    public class UpdateEnumerationMenuItem : MenuItem
    {
        public MenuItemEvent OnValueChanged = null;
        private List<string> MyEnumerations = null;
        protected int MyValue;
        public int Value
        {
            get { return MyValue; }
        }

        // derived classes call SetList themselves
        protected UpdateEnumerationMenuItem() { }

        /// <summary>
        /// Stores the given list object itself, so later edits to it change the choices; it needs
        /// at least one entry, since the step forward takes the index modulo the count.
        /// </summary>
        protected void SetList(List<string> values, int defaultIndex, MenuItemEvent ChangeHandler)
        {
            OnUpdate = new MenuItemEvent(MyUpdate);
            OnValueChanged = ChangeHandler;

            MyEnumerations = values;
            MyValue = defaultIndex;
        }

        public UpdateEnumerationMenuItem(List<string> values, int defaultIndex, MenuItemEvent ChangeHandler)
        {
            SetList(values, defaultIndex, ChangeHandler);
        }

        /// <summary>
        /// Left steps back and wraps from the first entry to the last; right or select steps
        /// forward and wraps to the first. With three entries, index 0 plus left gives 2, and index
        /// 2 plus right gives (2+1)%3 = 0. Because select also advances here, selecting this item
        /// both advances its value and runs OnItemSelected in the same frame.
        /// </summary>
        private void MyUpdate(MenuItem self)
        {
            if (SharedGlobals.IM.IsMenuLeft(null))
            {
                if (MyValue == 0)
                {
                    MyValue = MyEnumerations.Count - 1;
                }
                else
                {
                    MyValue = MyValue - 1;
                }
                if (OnValueChanged != null)
                {
                    OnValueChanged(self);
                }
            }
            else if (SharedGlobals.IM.IsMenuRight(null) || SharedGlobals.IM.IsMenuSelect(null))
            {
                MyValue = (MyValue + 1) % MyEnumerations.Count;
                if (OnValueChanged != null)
                {
                    OnValueChanged(self);
                }
            }
        }
    }

    /// <summary>
    /// Index 0 means disabled and 1 means enabled, so Value == 1 reads as true.
    /// </summary>
    public class UpdateBooleanMenuItem : UpdateEnumerationMenuItem
    {
        public UpdateBooleanMenuItem(string Prefix, bool DefaultEnabled, MenuItemEvent ChangeHandler)
        {
            List<string> values = new List<string>();
            values.Add(Prefix + ": Disabled");
            values.Add(Prefix + ": Enabled");
            SetList(values, DefaultEnabled ? 1 : 0, ChangeHandler);
            // Reports the initial state once on construction, so the listener can sync with the
            // default.
            if (OnValueChanged != null)
            {
                OnValueChanged(this);
            }
        }
    }

    public class MenuItemContainer
    {
        /// <summary>
        /// List order is display and navigation order; hidden items keep their slot.
        /// </summary>
        public List<MenuItem> MenuItems = new List<MenuItem>();
        public bool MySilenceIsGolden = false;
        /// <summary>
        /// Counts hidden items too; it starts at 0 even if item 0 is hidden.
        /// </summary>
        public int MenuItemIndex = 0;

        /// <summary>
        /// Screen position of the first item, item width, item height and the gap between items.
        /// </summary>
        public float DisplayX = 50;
        public float DisplayY = 260;
        public float DisplayWidth = 700;
        public float DisplayItemHeight = 50;
        public float DisplayItemPad = 10;

        public delegate void MenuEvent(MenuItemContainer sourceMenu);
        public delegate void DrawEvent(MenuItemContainer sourceMenu, MenuItem Item, bool IsSelected, int MenuItemIndex, float x, float y, float w, float h);
        public MenuEvent OnMenuCancelled = null;
        public DrawEvent OnDrawItem = null;

        public MenuItemContainer()
        {
        }

        public MenuItem Add(string _text, MenuItem.MenuItemEvent _onClicked)
        {
            MenuItem mi = new MenuItem(_text, _onClicked);
            MenuItems.Add(mi);
            return mi;
        }
        public void Add(MenuItem item)
        {
            MenuItems.Add(item);
        }

        /// <summary>
        /// Navigation is handled before select, so a select in the same frame acts on the newly
        /// selected item. The selected item's OnUpdate runs last, on whichever item is selected
        /// after both steps.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!GameModeManager.IsGameActive())
            {
                return;
            }

            if (SharedGlobals.IM.IsMenuUp(null))
            {
                ChangeSelectedItem(-1);
            }
            else if (SharedGlobals.IM.IsMenuDown(null))
            {
                ChangeSelectedItem(1);
            }

            // Without OnMenuCancelled, cancel does nothing at all: no sound and no reset. After
            // the handler runs, the selection returns to the top.
            if (SharedGlobals.IM.IsMenuCancel(null))
            {
                if (OnMenuCancelled != null)
                {
                    OnMenuCancelled(this);
                    if (!MySilenceIsGolden)
                    {
                        MenuEventManager.TriggerMenuCancel();
                    }
                    MenuItemIndex = 0;
                }
            }
            else if (SharedGlobals.IM.IsMenuSelect(null))
            {
                // The range check covers an empty menu; the select sound plays before the item's
                // handler runs.
                if (MenuItemIndex >= 0 && MenuItemIndex < MenuItems.Count)
                {
                    if (!MySilenceIsGolden)
                    {
                        MenuEventManager.TriggerMenuSelect();
                    }
                    if (MenuItems[MenuItemIndex].OnItemSelected != null)
                    {
                        MenuItems[MenuItemIndex].OnItemSelected(MenuItems[MenuItemIndex]);
                    }
                }
            }
            if (MenuItemIndex >= 0 && MenuItemIndex < MenuItems.Count)
            {
                MenuItem mi = MenuItems[MenuItemIndex];
                if (mi.OnUpdate != null)
                {
                    mi.OnUpdate(mi);
                }
            }
        }
        /// <summary>
        /// Walks from the current index in steps of delta until it finds a visible item, stopping
        /// at either end without wrapping. If none is found, the selection stays and no sound
        /// plays. Example: four items with item 1 hidden, selected 0, delta 1: item 1 is skipped,
        /// item 2 is chosen and TriggerMenuDown(0, 2, 4) fires.
        /// </summary>
        public void ChangeSelectedItem(int delta)
        {
            for (int index = MenuItemIndex + delta; index >= 0 && index < MenuItems.Count; index += delta)
            {
                if (MenuItems[index].IsVisible)
                {
                    if (!MySilenceIsGolden)
                    {
                        if (delta < 0)
                        {
                            MenuEventManager.TriggerMenuUp(MenuItemIndex, index, MenuItems.Count);
                        }
                        else
                        {
                            MenuEventManager.TriggerMenuDown(MenuItemIndex, index, MenuItems.Count);
                        }
                    }
                    MenuItemIndex = index;
                    break;
                }
            }
            return;
        }
        /// <summary>
        /// A selected item is drawn 10 units taller and shifted up 5, keeping it centred on its
        /// slot. Other items are 100 narrower and shifted right 50. With the default x 50 and width
        /// 700, an unselected box spans x 100 to 700.
        /// </summary>
        public void DefaultDraw(MenuItem Item, bool IsSelected, float x, float y, float w, float h)
        {
            float wDelta = (IsSelected) ? 0 : -100;
            float hDelta = (IsSelected) ? 10 : 0;
            UIHelper.DrawTextBox(Item.Text,
                    x - wDelta * 0.5f,
                    y - hDelta * 0.5f,
                    w + wDelta,
                    h + hDelta,
                    ColorEx.MenuBg,
                    (IsSelected) ? ColorEx.MenuFgSelected : ColorEx.MenuFgNotSelected
                    );
        }
        public void Draw(GameTime gameTime)
        {
            UIHelper.Batch.Begin();
            float mx = DisplayX;
            float mw = DisplayWidth;
            float mh = DisplayItemHeight;
            float my = DisplayY;
            float mpad = DisplayItemPad;
            // ndx counts every item, hidden or not, so it lines up with MenuItemIndex, while my
            // advances only for visible items. With the defaults, visible items sit at y 260, 320,
            // 380 and so on.
            int ndx = 0;
            foreach (MenuItem mi in MenuItems)
            {
                if (mi.IsVisible)
                {
                    if (OnDrawItem != null)
                    {
                        // The callback receives the selected index as MenuItemIndex, not this
                        // item's own position.
                        OnDrawItem(this, mi, (ndx == MenuItemIndex), MenuItemIndex, mx, my, mw, mh);
                    }
                    else
                    {
                        DefaultDraw(mi, (ndx == MenuItemIndex), mx, my, mw, mh);
                    }
                    my += mh + mpad;
                }
                ++ndx;
            }
            UIHelper.Batch.End();
        }
    }
}
