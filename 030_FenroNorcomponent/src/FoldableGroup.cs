/*
 * A collapsible group control whose header image toggles which children of its content StackPanel
 * are shown. Each child carries a Descriptor in its Tag holding a name, a permanent flag and its
 * own visibility; convertDescriptors builds these once the control has loaded, turning legacy
 * string tags into descriptors. The Expand setter applies the filter: a child shows when its
 * descriptor is visible and the group is either expanded or the child is permanent, and nested
 * groups are refreshed on the way. Property setters store values in backup fields and push them to
 * the template parts only after getHandles has found those parts, and getHandles then replays the
 * stored values.
 */
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for FoldableGroup.xaml
    /// </summary>
    public partial class FoldableGroup : UserControl
    {
        
        /// <summary>
        /// Raised on every click of the selector image, after Expand has been toggled, and also
        /// when ExpandEnabled is false and nothing toggles.
        /// </summary>
        public event EventHandler expandClicked;

        /// <summary>
        /// Each dependency property forwards new values through its changed callback into the
        /// matching CLR property, so values set from XAML or bindings follow the same
        /// store-and-apply path as values set in code; the constructor sets the CLR properties
        /// directly, not these dependency properties.
        /// </summary>
        public static readonly System.Windows.DependencyProperty titleProperty = System.Windows.DependencyProperty.Register("Title", typeof(String), typeof(FoldableGroup), new System.Windows.PropertyMetadata("Title", OnTitleChanged));
        public static readonly System.Windows.DependencyProperty tooltipUpProperty = System.Windows.DependencyProperty.Register("TooltipUp", typeof(String), typeof(FoldableGroup), new System.Windows.PropertyMetadata("", OnTooltipUpChanged));
        public static readonly System.Windows.DependencyProperty tooltipDownProperty = System.Windows.DependencyProperty.Register("TooltipDown", typeof(String), typeof(FoldableGroup), new System.Windows.PropertyMetadata("", OnTooltipDownChanged));        
        public static readonly System.Windows.DependencyProperty selectorImageUpProperty = System.Windows.DependencyProperty.Register("SelectorImageUp", typeof(ImageSource), typeof(FoldableGroup), new System.Windows.PropertyMetadata(null, OnSelectorImageUpChanged));        
        public static readonly System.Windows.DependencyProperty selectorImageDownProperty = System.Windows.DependencyProperty.Register("SelectorImageDown", typeof(ImageSource), typeof(FoldableGroup), new System.Windows.PropertyMetadata(null, OnSelectorImageDownChanged));

        /// <summary>
        /// Per-child state kept in the child's Tag: name is what setVisible and getChild look
        /// children up by, permanent keeps the child shown while the group is folded, and visible
        /// set to false hides the child whether the group is folded or not.
        /// </summary>
        public class Descriptor
        {
            public String name;
            public bool permanent;
            public bool visible;
        }

        private Label titleLabel;
        /// <summary>
        /// Backup fields hold the last value set even before the template parts exist; getHandles
        /// replays them once the parts are found.
        /// </summary>
        private object titleBackup;

        private Boolean expandBackup;
        private String tooltipUpBackup;
        private String tooltipDownBackup;
        private Image btnExpand;
        private Boolean hideSelector;
        /// <summary>
        /// Template parts, null until getHandles finds them; contentExpand being non-null marks the
        /// lookup as done.
        /// </summary>
        private Grid contentExpand;        
        private StackPanel contentPanel;

        /// <summary>
        /// The up image is shown on the selector while expanded, the down image while folded.
        /// </summary>
        private ImageSource imageSelectorUp;
        private ImageSource imageSelectorDown;

        /// <summary>
        /// Defaults are set through the properties, which reach the template only if getHandles
        /// already finds its parts; otherwise the replay in getHandles applies them later. The
        /// selector images are loaded after Expand is set, so they first appear on the next Expand
        /// run.
        /// </summary>
        public FoldableGroup()
        {
            InitializeComponent();
            Title = "Group title";
            Expand = true;
            TooltipUp = "";
            TooltipDown = "";
            this.ExpandEnabled = true;
            this.HideSelector = false;
            // By default all elements are permanent
            DefaultIsPermanent = true;

            imageSelectorUp = UITool.getImageResource("res/ui/selector_up.png");
            imageSelectorDown = UITool.getImageResource("res/ui/selector_down.png");

            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// The template parts are looked up first so that convertDescriptors can unfold the group
        /// while it records each child's visibility.
        /// </summary>
        void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            getHandles();
            convertDescriptors();

        }

        public Boolean ExpandEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// A click toggles the fold state only while ExpandEnabled is true; the event is raised
        /// either way.
        /// </summary>
        private void btnExpand_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if( ExpandEnabled)
            {
                Expand = !Expand;
            }                                          
            expandClicked?.Invoke(this, System.EventArgs.Empty);
        }

        public Boolean Expand
        {
            get
            {
                return expandBackup;
            }
            set
            {
                // The state is stored first, so update and getHandles can replay it even when the
                // template parts are not yet available.
                expandBackup = value;
                
                try { 
                    if (getHandles())
                    {
                        // Tracks whether any child ends up shown; if none does, the whole content
                        // area is collapsed below.
                        Boolean isOneVisible = false;
                        foreach (UIElement element in ((StackPanel)this.Content).Children)
                        {
                            Boolean isPermanent = false;
                            Boolean isVisible = true;

                            // Legacy: check if tag starts with perminent and mark as perminent.
                            // Tags used: "PERMANENT*"
                            if (element is FrameworkElement && ((FrameworkElement)element).Tag is String)
                            {
                                // A string tag beginning with PERMANENT marks the child permanent;
                                // this covers children whose tags convertDescriptors has not yet
                                // turned into descriptors.
                                String then = (String)((FrameworkElement)element).Tag;
                                if (then.StartsWith("PERMANENT"))
                                {
                                    isPermanent = true;
                                }
                            }

                            // State of Visibility is stored in the Tag -> Descriptor(pairs)
                            // Same with permanance
                            if (element is FrameworkElement && ((FrameworkElement)element).Tag is Descriptor )
                            {
                                // A descriptor overrides both defaults: permanent comes from it,
                                // and visible can hide the child regardless of the fold state.
                                Descriptor d = (Descriptor)((FrameworkElement)element).Tag;
                                isPermanent = d.permanent;   
                                isVisible = d.visible;
                            }                                                        

                            // check if we found another sub folder.
                            // First ensure the sub folder gets full initialzed by force getting handles
                            // Once done with the default init items, run the show/hide filter
                            if ( element is FoldableGroup)
                            {
                                try
                                {
                                    FoldableGroup sub = (FoldableGroup)element;
                                    // getHandles returns at once after its parts are found, so the
                                    // second call only does work if the first found none;
                                    // UpdateLayout between them gives the nested group's template
                                    // the chance to be applied before update re-runs that group's
                                    // filter with its own fold state.
                                    sub.getHandles();
                                    sub.UpdateLayout();
                                    sub.getHandles();
                                    sub.update();                                    
                                } catch(Exception err)
                                {

                                }
                            }
                            // Example: a folded group (value false) shows a visible permanent
                            // child, collapses a visible non-permanent one, and collapses a child
                            // whose descriptor has visible false even when expanded.
                            element.Visibility = ( (isVisible) && ( value || isPermanent)) ? Visibility.Visible :  Visibility.Collapsed;
                            if ( (isVisible) && (value || isPermanent ))
                            {
                                isOneVisible = true;
                            }
                        }
                        this.contentExpand.Visibility = isOneVisible ? Visibility.Visible : Visibility.Collapsed;
                        btnExpand.Source = value ? imageSelectorUp : imageSelectorDown;
                        // NaN returns the height to automatic sizing, so the group grows or
                        // shrinks to the children now shown.
                        this.Height = Double.NaN;
                        this.InvalidateArrange();
                        // Reassigning both stored tooltips lets the setter matching the new state
                        // install its tooltip, since TooltipUp applies only while expanded and
                        // TooltipDown only while folded.
                        TooltipUp = tooltipUpBackup;
                        TooltipDown = tooltipDownBackup;
                    }
                } catch (Exception error)
                {
                    

                }
            }
        }

       
        /// <summary>
        /// Re-runs the visibility filter with the current fold state, used after descriptors or
        /// selector images change.
        /// </summary>
        public void update()
        {
            this.Expand = expandBackup;
        }

        public void convertDescriptors()
        {
            // Once the template parts exist, Expand has set each child's Visibility from the fold
            // state, so the children are shown while the descriptors record their visibility, then
            // the fold state is restored. Nested groups do the same in the recursion below.
            Boolean expandState = Expand;
            // Without template parts the Expand setter changes nothing visible, so the unfold and
            // restore are skipped.
            Boolean hasHandles = this.contentExpand != null;
            if (hasHandles) Expand = true;
            // Iterate through the children, i f we find a FrameworkElement set the according tag descriptor
            // Also ensure that all children are visited that are sub items
            foreach ( UIElement element in ((StackPanel)Content).Children)                
            {                
                if (element is FrameworkElement)
                {
                    FrameworkElement frame = (FrameworkElement)element;
                    // check if we have to construct a descriptor, first legacy String PERMANENT_ -> Descriptor
                    if ( frame.Tag is String ) 
                    {
                        // A string tag becomes a descriptor: PERMANENT_A gives name A and
                        // permanent true, a plain A gives name A and permanent false, and visible
                        // records the current Visibility.
                        Descriptor d = new Descriptor();
                        String tag = (String)frame.Tag;
                        if ( tag.StartsWith("PERMANENT_"))
                        {
                            tag = tag.Substring("PERMANENT_".Length);
                            d.permanent = true;
                        } else
                        {
                            d.permanent = false;
                        }
                        d.name = tag;
                        d.visible = frame.Visibility == Visibility.Visible;
                        frame.Tag = d;
                    }
                    // let's check if this frame does have no tag, assigned a default one
                    if (frame.Tag == null)
                    {
                        // Untagged children get the group's DefaultIsPermanent and no name, so
                        // they cannot be found by name later. This check runs after the string
                        // conversion has replaced any string tag; tags of other types are left
                        // unchanged.
                        Descriptor d = new Descriptor();
                        d.permanent = DefaultIsPermanent;
                        d.visible = frame.Visibility == Visibility.Visible;
                        frame.Tag = d;
                    }                    
                }                
                // Nested groups convert their own children after their own tag has been handled
                // above.
                if (element is FoldableGroup)
                {
                    ((FoldableGroup)element).convertDescriptors();
                }
            }
            // Restoring the saved fold state also re-applies the filter with the new descriptors.
            if (hasHandles) Expand = expandState;
        }

        // sets the element to visible or hidden
        // if element is not found, return false
        public Boolean setVisible(String elementName, Boolean visible)
        {
            // The lookup matches a descriptor name or string tag anywhere in the content's visual
            // tree, so children of nested groups can be found too; false when nothing matches.
            UIElement element = getChild<UIElement>(elementName);
            if (element != null)
            {
                return setVisible(element, visible);
            }
                
            return false;
        }

        // sets the element to visible or hidden
        // sets state within the tag element (descriptor)
        // return false if element is not type of descriptor
        public Boolean setVisible(UIElement element, Boolean visible)
        {
            // Only descriptor-tagged children can be switched; update re-applies the filter so the
            // change shows at once.
            if ((element is FrameworkElement && ((FrameworkElement)element).Tag is Descriptor))
            {
                ((Descriptor)((FrameworkElement)element).Tag).visible = visible;
                update();
                return true;
            } else
            {
                return false;
            }
        }

        /// <summary>
        /// Expands this group and every group nested in its content.
        /// </summary>
        public void expandAll()
        {
            // This group is expanded first, then every FoldableGroup that
            // UITool.findLogicalChildren returns for it.
            Expand = true;
            foreach (FoldableGroup group in UITool.findLogicalChildren<FoldableGroup>(this))
            {
                group.Expand = true;
            }
        }

        /// <summary>
        /// The elements of the content StackPanel, in their order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<UIElement> getChildren()
        {
            // The enumeration is lazy, so the Content cast happens when iteration starts, not when
            // getChildren is called.
            foreach (UIElement element in ((StackPanel)this.Content).Children)
            {
                yield return element;
            }
        }

        public UIElement getChild(int pos)
        {
            // Indexes the StackPanel found through the template, so getHandles must succeed first;
            // a pos outside the children's range throws from the collection indexer.
            if ( ! this.getHandles())
            {
                throw new Exception("Not possible to access component, mabe calling too early?");
            }
            return this.contentPanel.Children[pos];
        }

        public T getChild<T>(String name) where T: DependencyObject
        {
            T child = null;

            // Returns null when no child matches and throws when Content is not a StackPanel.
            if (this.Content is StackPanel) {
                child = FindVisualChild<T>((StackPanel)this.Content, name);               
            } else
            {
                throw new Exception("Not possible to access component, mabe calling too early?");
            }

            return child;
        }          

        /// <summary>
        /// The dependency property is typed as String, while the CLR Title accepts any object as
        /// label content.
        /// </summary>
        private static void OnTitleChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((FoldableGroup)source).Title = (string)e.NewValue;            
        }        
        public Object Title
        {
            get
            {
                return titleBackup;
            }
            set
            {
                titleBackup = value;
                // Without the template label the value is only stored; getHandles applies it
                // later.
                if ( this.getHandles())                    
                {
                    this.titleLabel.Content = value;
                }
            }
        }

        private static void OnTooltipUpChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((FoldableGroup)source).TooltipUp = (string)e.NewValue;
        }
        public String TooltipUp
        {
            get
            {
                return tooltipUpBackup;
            }
            set
            {
                tooltipUpBackup = value;
                // Only the tooltip for the current state is installed; the Expand setter reassigns
                // both after every change so the right one ends up on the selector.
                if (this.Expand && this.getHandles())
                {
                   this.btnExpand.ToolTip = UITool.createTooltip(value, "", "", 220);
                }
            }
        }

        private static void OnTooltipDownChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((FoldableGroup)source).TooltipDown = (string)e.NewValue;
        }
        public String TooltipDown
        {
            get
            {
                return tooltipDownBackup;

            }
            set
            {
                tooltipDownBackup = value;
                // Counterpart of TooltipUp: installed only while the group is folded.
                if (!this.Expand && this.getHandles())
                {
                    this.btnExpand.ToolTip = UITool.createTooltip(value, "", "", 220);
                }
            }
        }

        private static void OnSelectorImageUpChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((FoldableGroup)source).SelectorImageUp = (ImageSource)e.NewValue;
        }
        public ImageSource SelectorImageUp
        {
            get
            {
                return imageSelectorUp;
            }
            set
            {
                imageSelectorUp = value;
                // Re-running Expand with the stored state puts the new image on the selector when
                // it is the one for the current state.
                this.Expand = expandBackup;
            }
        }
        /// <summary>
        /// Permanent flag given to untagged children when convertDescriptors builds their
        /// descriptors.
        /// </summary>
        public Boolean DefaultIsPermanent
        {
            get;
            set;
        }

        public Boolean HideSelector
        {
            get
            {
                return hideSelector;
            }
            set
            {
                // Before the selector part is found the value is only stored; getHandles
                // re-applies it once it finds the image.
                if (this.btnExpand != null)
                {
                    this.btnExpand.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                }
                hideSelector = value;
            }
        }

        private static void OnSelectorImageDownChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((FoldableGroup)source).SelectorImageDown = (ImageSource)e.NewValue;
        }
        public ImageSource SelectorImageDown
        {
            get
            {
                return imageSelectorDown;
            }
            set
            {
                imageSelectorDown = value;
                this.Expand = expandBackup;
            }
        }

        /// <summary>
        /// Null until getHandles has found the template parts.
        /// </summary>
        public StackPanel ContentPanel
        {
            get
            {
                return this.contentPanel;
            }
        }

        /// <summary>
        /// Finds the template parts by name only once. contentExpand is assigned before the replay,
        /// so the setters called there see it non-null and their own getHandles calls return true
        /// without searching again. Returns whether the parts are available.
        /// </summary>
        public Boolean getHandles()
        {                
            if (this.contentExpand == null)
            {
                this.contentExpand = (Grid)this.Template.FindName("contentExpand", this);
                if ( this.contentExpand != null )
                {    
                    this.btnExpand = (Image)this.Template.FindName("btnExpand", this);
                    this.titleLabel = (Label)this.Template.FindName("lblTitle", this);
                    this.HideSelector = this.hideSelector;
                    try
                    {
                        // The StackPanel is taken as the content of the first child of
                        // contentExpand, cast to ContentControl; the stored title, fold state and
                        // tooltips are applied only after that.
                        ContentControl content = (ContentControl)contentExpand.Children[0];
                        contentPanel = (StackPanel)content.Content;                                                
                        this.Title = this.titleBackup;
                        this.Expand = expandBackup;
                        this.TooltipUp = this.tooltipUpBackup;
                        this.TooltipDown = this.tooltipDownBackup;                        
                    } catch (Exception ex)
                    {
                        
                        
                    }
                }
            }

            return this.contentExpand != null;
        }

        // Seek the dom to identify a element which is a UIElement and on it's tag it has the tag string
        private static T FindVisualChild<T>(DependencyObject depObj, String tag) where T : DependencyObject
        {
            // Depth-first in child order: each child of type T is compared by its name, taken from
            // a descriptor or from a string tag with any PERMANENT_ prefix removed, and the first
            // match is returned.
            if ( depObj != null  )
            {
                for ( int i = 0;i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    if ( child != null && child is T && child is FrameworkElement ){
                        FrameworkElement frame = (FrameworkElement)child;

                        String foundtag = "";
                        if ( frame.Tag is String)
                        {
                            foundtag = (String)frame.Tag;
                            if ( foundtag.StartsWith("PERMANENT_"))
                            {
                                foundtag = foundtag.Substring("PERMANENT_".Length);
                            }                            
                        }
                        if ( frame.Tag is Descriptor)
                        {
                            foundtag = ((Descriptor)frame.Tag).name;
                        }

                        if (foundtag == tag)
                        {
                            return (T)child;
                        }

                    }
                    // The search descends into every child, whether its type matched or not, so
                    // elements inside nested panels and groups are reached.
                    T childItem = FindVisualChild<T>(child, tag);
                    if ( childItem != null )
                    {
                        return childItem;
                    }
                }
            }
            return null;
        }
    }

}
