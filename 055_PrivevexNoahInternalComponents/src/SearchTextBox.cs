/*
 * SearchTextBox is a WPF TextBox that raises a bubbling Search routed event in one of two modes.
 * In Instant mode each text change restarts a DispatcherTimer, and its tick raises Search once
 * after SearchEventTimeDelay (500 ms by default) passes with no further change. Escape or a click
 * on the template's PART_SearchIconBorder clears the text. In Delayed mode, Enter or an icon click
 * with text present raises Search and sets IsDelayedSearchPerformed until the text changes again.
 * HasText and IsMouseLeftButtonDown are read-only from outside and are kept current by the key,
 * text and mouse handlers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Privevex.Noah.InternalComponents {
  public class SearchTextBox : TextBox
  {
  /// <summary>
  /// Each instance has one timer, created in the constructor. OnSearchEventTimeDelayChanged keeps
  /// its Interval in step with SearchEventTimeDelay.
  /// </summary>
  private DispatcherTimer _searchEventDelayTimer;
  public readonly static DependencyProperty LanguageIDProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(13176), typeof(int), typeof(SearchTextBox), new PropertyMetadata(0));
  public readonly static DependencyProperty IsSearchProcessingProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14426), typeof(bool), typeof(SearchTextBox), new UIPropertyMetadata(new bool()));
  public readonly static DependencyProperty IsDelayedSearchPerformedProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14466), typeof(bool), typeof(SearchTextBox), new UIPropertyMetadata(new bool()));
  public static DependencyProperty LabelTextProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14518), typeof(string), typeof(SearchTextBox));
  public static DependencyProperty LabelTextColorProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14540), typeof(Brush), typeof(SearchTextBox));
  public static DependencyProperty SearchModeProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14572), typeof(SearchMode), typeof(SearchTextBox), new PropertyMetadata(SearchMode.Instant));
  /// <summary>
  /// The key stays private so only this class can set HasText; other code reads it through
  /// HasTextProperty.
  /// </summary>
  private static DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly(RuntimeSupport.Initializer.GetString(14596), typeof(bool), typeof(SearchTextBox), new PropertyMetadata());
  public static DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;
  private static DependencyPropertyKey IsMouseLeftButtonDownPropertyKey = DependencyProperty.RegisterReadOnly(RuntimeSupport.Initializer.GetString(14614), typeof(bool), typeof(SearchTextBox), new PropertyMetadata());
  public static DependencyProperty IsMouseLeftButtonDownProperty = IsMouseLeftButtonDownPropertyKey.DependencyProperty;
  /// <summary>
  /// The change callback pushes each new delay into the instance's timer.
  /// </summary>
  public static DependencyProperty SearchEventTimeDelayProperty = DependencyProperty.Register(RuntimeSupport.Initializer.GetString(14660), typeof(Duration), typeof(SearchTextBox), new FrameworkPropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 0, 500)), OnSearchEventTimeDelayChanged));
  /// <summary>
  /// Bubble routing lets ancestors handle Search as well as the box itself.
  /// </summary>
  public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent(
    RuntimeSupport.Initializer.GetString(14704),
    RoutingStrategy.Bubble,
    typeof(RoutedEventHandler),
    typeof(SearchTextBox)
  );
  public int LanguageID
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((int)GetValue(LanguageIDProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(LanguageIDProperty, value);
    }
  }

  public bool IsSearchProcessing
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((bool)GetValue(IsSearchProcessingProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(IsSearchProcessingProperty, value);
    }
  }

  public bool IsDelayedSearchPerformed
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((bool)GetValue(IsDelayedSearchPerformedProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(IsDelayedSearchPerformedProperty, value);
    }
  }

  public string LabelText
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((string)GetValue(LabelTextProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(LabelTextProperty, value);
    }
  }

  public Brush LabelTextColor
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((Brush)GetValue(LabelTextColorProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(LabelTextColorProperty, value);
    }
  }

  public SearchMode SearchMode
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((SearchMode)GetValue(SearchModeProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(SearchModeProperty, value);
    }
  }

  public bool HasText
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((bool)GetValue(HasTextProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    private set
    {
      SetValue(HasTextPropertyKey, value);
    }
  }

  public bool IsMouseLeftButtonDown
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((bool)GetValue(IsMouseLeftButtonDownProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    private set
    {
      SetValue(IsMouseLeftButtonDownPropertyKey, value);
    }
  }

  public Duration SearchEventTimeDelay
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((Duration)GetValue(SearchEventTimeDelayProperty));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetValue(SearchEventTimeDelayProperty, value);
    }
  }

  public event RoutedEventHandler Search
  {
    [MethodImpl (MethodImplOptions.NoInlining)]
    add
    {
      AddHandler(SearchEvent, value);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    remove
    {
      RemoveHandler(SearchEvent, value);
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  static SearchTextBox()
  {
    // Makes WPF look up a style keyed to SearchTextBox instead of the TextBox style, which is
    // where the template with the icon part comes from.
    DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox), new FrameworkPropertyMetadata(typeof(SearchTextBox)));
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public SearchTextBox()
  {
    // Reads the delay that is in effect during construction; later changes reach the timer through
    // OnSearchEventTimeDelayChanged.
    _searchEventDelayTimer = new DispatcherTimer { Interval = SearchEventTimeDelay.TimeSpan };
    _searchEventDelayTimer.Tick += OnSeachEventDelayTimerTick;
  }

  /// <summary>
  /// The delay after the last key in instant mode has passed: search once.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  private void OnSeachEventDelayTimerTick(object o, EventArgs e)
  {
    // A DispatcherTimer repeats, so it is stopped first; otherwise Search would fire again after
    // every interval.
    _searchEventDelayTimer.Stop();
    RaiseSearchEvent();
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private static void OnSearchEventTimeDelayChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
  {
    SearchTextBox searchTextBox = o as SearchTextBox;
    // Guards against the callback running for an instance whose timer does not exist yet.
    if (searchTextBox != null && searchTextBox._searchEventDelayTimer != null)
    {
      searchTextBox._searchEventDelayTimer.Interval = ((Duration)e.NewValue).TimeSpan;
      // Stopping discards a pending countdown, so a search that was due is not raised until the
      // next text change.
      searchTextBox._searchEventDelayTimer.Stop();
    }
  }

  /// <summary>
  /// In instant mode every change (re)starts the delay; delayed mode waits for Enter or the icon.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  protected override void OnTextChanged(TextChangedEventArgs e)
  {
    base.OnTextChanged(e);
    // A performed delayed search no longer matches the edited text, so its flag is reset.
    HasText = Text.Length != 0;
    IsDelayedSearchPerformed = false;
    if (SearchMode == SearchMode.Instant)
    {
      // Stop then Start restarts the countdown. With 500 ms and keys at 0, 200 and 400 ms, Search
      // is raised once, at about 900 ms.
      _searchEventDelayTimer.Stop();
      _searchEventDelayTimer.Start();
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    // The icon part is optional; without it, icon clicks have no effect.
    UIElement iconBorder = GetTemplateChild("PART_SearchIconBorder") as UIElement;
    if (iconBorder != null)
    {
      iconBorder.MouseLeftButtonDown += IconBorder_MouseLeftButtonDown;
      iconBorder.MouseLeftButtonUp += IconBorder_MouseLeftButtonUp;
      iconBorder.MouseLeave += IconBorder_MouseLeave;
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void IconBorder_MouseLeftButtonDown(object obj, MouseButtonEventArgs e)
  {
    IsMouseLeftButtonDown = true;
  }

  /// <summary>
  /// A click on the icon clears the text in instant mode and searches in delayed mode.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  private void IconBorder_MouseLeftButtonUp(object obj, MouseButtonEventArgs e)
  {
    // Acts only when the press also started on the icon; MouseLeave clears the flag, so a press
    // dragged off the icon does nothing.
    if (!IsMouseLeftButtonDown)
      return;
    // Clearing in Instant mode goes through OnTextChanged, which restarts the timer, so a search
    // with empty text follows after the delay. With no text, a click only resets the flag.
    if (HasText && SearchMode == SearchMode.Instant)
      Text = string.Empty;
    else if (HasText && SearchMode == SearchMode.Delayed)
      RaiseSearchEvent();
    IsMouseLeftButtonDown = false;
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void IconBorder_MouseLeave(object obj, MouseEventArgs e)
  {
    IsMouseLeftButtonDown = false;
  }

  /// <summary>
  /// Escape clears the text in instant mode; Enter searches in delayed mode.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  protected override void OnKeyDown(KeyEventArgs e)
  {
    // Escape in Delayed mode, Enter in Instant mode and all other keys fall through to normal
    // TextBox handling. The two handled cases skip the base method.
    if (e.Key == Key.Escape && SearchMode == SearchMode.Instant)
      Text = string.Empty;
    else if (e.Key == Key.Enter && SearchMode == SearchMode.Delayed)
      RaiseSearchEvent();
    else
      base.OnKeyDown(e);
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void RaiseSearchEvent()
  {
    // Only the Delayed path sets the flag; timer-driven searches in Instant mode leave it false.
    if (SearchMode == SearchMode.Delayed)
      IsDelayedSearchPerformed = true;
    RaiseEvent(new RoutedEventArgs(SearchEvent));
  }
}
}
