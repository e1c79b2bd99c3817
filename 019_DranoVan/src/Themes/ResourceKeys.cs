/*
 * Defines a fixed set of WPF resource keys that styles, templates and code use to store and look
 * up theme resources without hard-coding string ids. Every field is a static readonly
 * ComponentResourceKey built from typeof(ResourceKeys) plus a string id that is spelled exactly
 * like the field name. Two such keys compare equal when both the type and the id match, so a
 * dictionary entry and any lookup built from the same pair find each other. The class holds no
 * other state and no methods, and no key's construction depends on another field, so the fields
 * can be initialised in any order.
 */
using System.Windows;

namespace DranoVan.Themes
{
    /// <summary>
    /// Static so the keys exist once per AppDomain and can be referenced from XAML with x:Static or
    /// from code without an instance. The type passed into every key is this class, which ties each
    /// key to this assembly: WPF uses that type to decide which assembly's theme dictionary is
    /// searched when a lookup falls through to theme resources.
    /// </summary>
    public static class ResourceKeys
    {
        /// <summary>
        /// ComponentResourceKey equality compares TypeInTargetAssembly and ResourceId, so for
        /// example new ComponentResourceKey(typeof(ResourceKeys), "BaseFontsSizeKey") built
        /// elsewhere equals this field and resolves to the same dictionary entry. Keeping the id
        /// unique across the class is what keeps every key distinct; two fields sharing an id would
        /// be equal and collide in one dictionary.
        /// </summary>
        public static readonly ComponentResourceKey BaseFontsSizeKey = new ComponentResourceKey(typeof(ResourceKeys), "BaseFontsSizeKey");
        /// <summary>
        /// The ids in this run end in ColorKey, and each is a separate key from a similarly named
        /// id without Color, because the strings differ. A resource defined under one of these ids
        /// is invisible to a lookup using the other, so the pair must be kept apart when adding new
        /// entries.
        /// </summary>
        public static readonly ComponentResourceKey ControlLightColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlLightColorKey");
        public static readonly ComponentResourceKey ControlMediumColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMediumColorKey");
        public static readonly ComponentResourceKey ControlDarkColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDarkColorKey");
        /// <summary>
        /// Border and background variants per visual state are distinct ids, so a template can pick
        /// one key per state trigger; renaming any id string without updating the dictionary that
        /// defines it leaves StaticResource references throwing at load and DynamicResource
        /// references resolving to nothing.
        /// </summary>
        public static readonly ComponentResourceKey ControlNormalBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlNormalBorderColorKey");
        public static readonly ComponentResourceKey ControlMouseOverBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMouseOverBorderColorKey");
        public static readonly ComponentResourceKey ControlMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey ControlSelectedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlSelectedBackgroundColorKey");
        public static readonly ComponentResourceKey ControlSelectedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlSelectedBorderColorKey");
        /// <summary>
        /// These state keys follow the same pattern as the ones above; the readonly modifier stops
        /// code from swapping a field for a different key object at runtime, which would silently
        /// break every lookup that was resolved against the old value.
        /// </summary>
        public static readonly ComponentResourceKey ControlFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlFocusedBackgroundColorKey");
        public static readonly ComponentResourceKey ControlFocusedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlFocusedBorderColorKey");
        public static readonly ComponentResourceKey ControlDisabledBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDisabledBackgroundColorKey");
        public static readonly ComponentResourceKey ControlDisabledBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDisabledBorderColorKey");
        /// <summary>
        /// The five foreground ids from here to the end of this block differ only in their final
        /// word before ColorKey; since lookup compares the whole id string exactly and
        /// case-sensitively, a mismatch in any character yields a different key.
        /// </summary>
        public static readonly ComponentResourceKey ControlForegroundNormalColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundNormalColorKey");
        public static readonly ComponentResourceKey ControlForegroundDisabledColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundDisabledColorKey");
        /// <summary>
        /// The OK, Error, Warning and Info foregrounds are four independent keys, so a theme can
        /// give each its own value or define only some; a lookup for one of them does not fall back
        /// to another.
        /// </summary>
        public static readonly ComponentResourceKey ControlForegroundOKColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundOKColorKey");
        public static readonly ComponentResourceKey ControlForegroundErrorColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundErrorColorKey");
        public static readonly ComponentResourceKey ControlForegroundWarningColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundWarningColorKey");
        public static readonly ComponentResourceKey ControlForegroundInfoColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundInfoColorKey");

        /// <summary>
        /// Two glyph keys form a separate group from the scroll-bar glyph keys further down; their
        /// ids differ by the ScrollBar suffix, so a style asking for one set never receives
        /// resources from the other.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalForegroundColorKey");
        public static readonly ComponentResourceKey GlyphDisabledForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledForegroundColorKey");

        /// <summary>
        /// Button foregrounds get their own ids rather than reusing the control foreground ids
        /// above, which lets a theme set button text independently; both sets can coexist in one
        /// dictionary because the ids do not clash.
        /// </summary>
        public static readonly ComponentResourceKey ButtonNormalForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalForegroundColorKey");
        public static readonly ComponentResourceKey ButtonDisabledForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonDisabledForegroundColorKey");

        /// <summary>
        /// This run holds eight button ids, one background and one outer border for each of four
        /// states; there are no inner-border ids in this ColorKey run even though the later run
        /// without Color has inner-border keys for the same states.
        /// </summary>
        public static readonly ComponentResourceKey ButtonNormalBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalBackgroundColorKey");
        public static readonly ComponentResourceKey ButtonNormalOuterBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalOuterBorderColorKey");
        public static readonly ComponentResourceKey ButtonMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey ButtonMouseOverOuterBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonMouseOverOuterBorderColorKey");
        public static readonly ComponentResourceKey ButtonPressedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonPressedBackgroundColorKey");
        public static readonly ComponentResourceKey ButtonPressedOuterBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonPressedOuterBorderColorKey");
        /// <summary>
        /// Focused state keys sit next to the pressed ones but remain separate ids, so a template
        /// trigger for keyboard focus can resolve different resources from the mouse-pressed
        /// trigger.
        /// </summary>
        public static readonly ComponentResourceKey ButtonFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonFocusedBackgroundColorKey");
        public static readonly ComponentResourceKey ButtonFocusedOuterBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonFocusedOuterBorderColorKey");

        /// <summary>
        /// Four scroll-bar glyph ids cover normal, pressed, mouse-over and disabled states; the
        /// order of these fields has no effect on lookup since each key is matched only by its type
        /// and id.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalForegroundScrollBarColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalForegroundScrollBarColorKey");
        public static readonly ComponentResourceKey GlyphPressedForegroundScrollBarColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedForegroundScrollBarColorKey");
        public static readonly ComponentResourceKey GlyphMouseOverForegroundScrollBarColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverForegroundScrollBarColorKey");
        public static readonly ComponentResourceKey GlyphDisabledForegroundScrollBarColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledForegroundScrollBarColorKey");

        /// <summary>
        /// The second main-window id carries a 2 before Key, making it a different string and
        /// therefore a different key from the first; a theme that defines only one of them leaves
        /// lookups for the other unresolved.
        /// </summary>
        public static readonly ComponentResourceKey MainWindowBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MainWindowBackgroundColorKey");
        public static readonly ComponentResourceKey MainWindowBackgroundColor2Key = new ComponentResourceKey(typeof(ResourceKeys), "MainWindowBackgroundColor2Key");
        
        /// <summary>
        /// From here the ids drop the Color word, forming a second family of keys; they share no
        /// entries with the ColorKey family above, since equality depends on the full id string.
        /// </summary>
        public static readonly ComponentResourceKey ControlNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlNormalBackgroundKey");
        public static readonly ComponentResourceKey ControlMediumBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMediumBackgroundKey");
        public static readonly ComponentResourceKey ControlDarkBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDarkBackgroundKey");
        /// <summary>
        /// Control border and background ids for each state mirror the naming of the ColorKey run,
        /// yet nothing in this class links the two families; any relation between a key here and
        /// one above exists only in whatever dictionary defines them.
        /// </summary>
        public static readonly ComponentResourceKey ControlNormalBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlNormalBorderKey");
        public static readonly ComponentResourceKey ControlMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMouseOverBackgroundKey");
        public static readonly ComponentResourceKey ControlMouseOverBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlMouseOverBorderKey");
        public static readonly ComponentResourceKey ControlSelectedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlSelectedBorderKey");
        public static readonly ComponentResourceKey ControlSelectedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlSelectedBackgroundKey");
        /// <summary>
        /// Focused and disabled variants follow; adding a new state means adding a new field with a
        /// new unique id and defining a resource under that same id, or lookups for it fail.
        /// </summary>
        public static readonly ComponentResourceKey ControlFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlFocusedBackgroundKey");
        public static readonly ComponentResourceKey ControlFocusedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlFocusedBorderKey");
        public static readonly ComponentResourceKey ControlDisabledBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDisabledBackgroundKey");
        public static readonly ComponentResourceKey ControlDisabledBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlDisabledBorderKey");
        /// <summary>
        /// Six foreground ids repeat the set used in the ColorKey run without the Color word; a
        /// style must reference the id from the family its dictionary actually defines.
        /// </summary>
        public static readonly ComponentResourceKey ControlForegroundNormalKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundNormalKey");
        public static readonly ComponentResourceKey ControlForegroundDisabledKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundDisabledKey");
        public static readonly ComponentResourceKey ControlForegroundOKKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundOKKey");
        public static readonly ComponentResourceKey ControlForegroundErrorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundErrorKey");
        public static readonly ComponentResourceKey ControlForegroundWarningKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundWarningKey");
        public static readonly ComponentResourceKey ControlForegroundInfoKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlForegroundInfoKey");
        /// <summary>
        /// Button keys in this family include inner-border ids for normal, mouse-over, pressed and
        /// focused states in addition to outer borders and backgrounds, giving sixteen button keys
        /// from here through the disabled inner border.
        /// </summary>
        public static readonly ComponentResourceKey ButtonNormalForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalForegroundKey");
        public static readonly ComponentResourceKey ButtonDisabledForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonDisabledForegroundKey");
        /// <summary>
        /// Outer and inner borders are distinct ids, so a template drawing two nested borders can
        /// bind each to its own resource; swapping their id strings would swap which border gets
        /// which resource without any error.
        /// </summary>
        public static readonly ComponentResourceKey ButtonNormalOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalOuterBorderKey");
        public static readonly ComponentResourceKey ButtonNormalInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalInnerBorderKey");
        public static readonly ComponentResourceKey ButtonNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonNormalBackgroundKey");
        public static readonly ComponentResourceKey ButtonMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonMouseOverBackgroundKey");
        public static readonly ComponentResourceKey ButtonMouseOverOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonMouseOverOuterBorderKey");
        public static readonly ComponentResourceKey ButtonMouseOverInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonMouseOverInnerBorderKey");
        /// <summary>
        /// Pressed keys list outer border, inner border and background; field order here differs
        /// from the ColorKey run, which has no effect because lookup uses only the id string.
        /// </summary>
        public static readonly ComponentResourceKey ButtonPressedOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonPressedOuterBorderKey");
        public static readonly ComponentResourceKey ButtonPressedInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonPressedInnerBorderKey");
        public static readonly ComponentResourceKey ButtonPressedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonPressedBackgroundKey");
        public static readonly ComponentResourceKey ButtonFocusedOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonFocusedOuterBorderKey");
        public static readonly ComponentResourceKey ButtonFocusedInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonFocusedInnerBorderKey");
        public static readonly ComponentResourceKey ButtonFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonFocusedBackgroundKey");
        public static readonly ComponentResourceKey ButtonDisabledOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonDisabledOuterBorderKey");
        /// <summary>
        /// This id places Disabled after InnerBorder, unlike the outer-border id above it, and it
        /// must be referenced exactly as written; a lookup built with the word order of the
        /// neighbouring ids would be a different key.
        /// </summary>
        public static readonly ComponentResourceKey ButtonInnerBorderDisabledKey = new ComponentResourceKey(typeof(ResourceKeys), "ButtonInnerBorderDisabledKey");
        /// <summary>
        /// The main-window key in this family has no numbered counterpart like the second id in the
        /// ColorKey run, so only one resource is addressed by this family for the main window.
        /// </summary>
        public static readonly ComponentResourceKey MainWindowBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MainWindowBackgroundKey");
        /// <summary>
        /// Glyph ids in this family match the ColorKey glyph pair by name apart from the Color
        /// word; they remain independent keys that a theme defines separately.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalForegroundKey");
        public static readonly ComponentResourceKey GlyphDisabledForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledForegroundKey");

        /// <summary>
        /// Scroll-bar glyph keys for four states in this family; a template using mouse-over and
        /// pressed triggers needs all four defined to avoid unresolved references in any state.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalForegroundScrollBarKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalForegroundScrollBarKey");
        public static readonly ComponentResourceKey GlyphPressedForegroundScrollBarKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedForegroundScrollBarKey");
        public static readonly ComponentResourceKey GlyphMouseOverForegroundScrollBarKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverForegroundScrollBarKey");
        public static readonly ComponentResourceKey GlyphDisabledForegroundScrollBarKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledForegroundScrollBarKey");

        /// <summary>
        /// The two progress-bar ids use different word order and casing (Progressbar versus
        /// ProgressBar elsewhere), and since id comparison is exact, each must be referenced
        /// exactly as spelled here.
        /// </summary>
        public static readonly ComponentResourceKey BrushTrackProgressBarKey = new ComponentResourceKey(typeof(ResourceKeys), "BrushTrackProgressBarKey");
        /// <summary>
        /// Any consumer referencing this key must use the same spelling of the id, including
        /// lower-case b in Progressbar, for the lookup to match.
        /// </summary>
        public static readonly ComponentResourceKey IndeterminateBrushProgressbarKey = new ComponentResourceKey(typeof(ResourceKeys), "IndeterminateBrushProgressbarKey");


        /// <summary>
        /// Expander keys start with four ColorKey background ids, one per state, followed by
        /// fourteen keys without Color covering borders and backgrounds, so eighteen keys in all
        /// belong to this group.
        /// </summary>
        public static readonly ComponentResourceKey ExpanderNormalBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderNormalBackgroundColorKey");
        public static readonly ComponentResourceKey ExpanderMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey ExpanderPressedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderPressedBackgroundColorKey");
        public static readonly ComponentResourceKey ExpanderFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderFocusedBackgroundColorKey");
        /// <summary>
        /// Outer and inner border ids for the expander follow the same scheme as the button keys
        /// but live under different ids, so the expander can be themed without touching button
        /// resources.
        /// </summary>
        public static readonly ComponentResourceKey ExpanderNormalOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderNormalOuterBorderKey");
        public static readonly ComponentResourceKey ExpanderNormalInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderNormalInnerBorderKey");
        public static readonly ComponentResourceKey ExpanderNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderNormalBackgroundKey");
        public static readonly ComponentResourceKey ExpanderMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderMouseOverBackgroundKey");
        public static readonly ComponentResourceKey ExpanderMouseOverOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderMouseOverOuterBorderKey");
        public static readonly ComponentResourceKey ExpanderMouseOverInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderMouseOverInnerBorderKey");
        /// <summary>
        /// Pressed-state expander keys cover outer border, inner border and background as separate
        /// ids; a trigger that swaps all three needs all three defined.
        /// </summary>
        public static readonly ComponentResourceKey ExpanderPressedOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderPressedOuterBorderKey");
        public static readonly ComponentResourceKey ExpanderPressedInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderPressedInnerBorderKey");
        public static readonly ComponentResourceKey ExpanderPressedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderPressedBackgroundKey");
        public static readonly ComponentResourceKey ExpanderFocusedOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderFocusedOuterBorderKey");
        public static readonly ComponentResourceKey ExpanderFocusedInnerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderFocusedInnerBorderKey");
        public static readonly ComponentResourceKey ExpanderFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderFocusedBackgroundKey");
        /// <summary>
        /// The disabled outer border and the disabled inner border use different word orders,
        /// matching the pattern of the button disabled keys; each is matched only by its exact
        /// string.
        /// </summary>
        public static readonly ComponentResourceKey ExpanderDisabledOuterBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderDisabledOuterBorderKey");
        public static readonly ComponentResourceKey ExpanderInnerBorderDisabledKey = new ComponentResourceKey(typeof(ResourceKeys), "ExpanderInnerBorderDisabledKey");

        /// <summary>
        /// Header keys come as eleven ColorKey ids followed by eleven ids without Color; the
        /// foreground id is spelled Foregrount in both halves and must be used exactly that way by
        /// any resource definition or lookup.
        /// </summary>
        public static readonly ComponentResourceKey ControlHeaderNormalForegrountColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalForegrountColorKey");
        public static readonly ComponentResourceKey ControlHeaderNormalBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalBackgroundColorKey");
        public static readonly ComponentResourceKey ControlHeaderNormalBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalBorderColorKey");
        public static readonly ComponentResourceKey ControlHeaderMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey ControlHeaderMouseOverBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderMouseOverBorderColorKey");
        /// <summary>
        /// Header pressed, focused and disabled state ids pair a background with a border for each
        /// state, so a header template can switch both with one trigger per state.
        /// </summary>
        public static readonly ComponentResourceKey ControlHeaderPressedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderPressedBackgroundColorKey");
        public static readonly ComponentResourceKey ControlHeaderPressedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderPressedBorderColorKey");
        public static readonly ComponentResourceKey ControlHeaderFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderFocusedBackgroundColorKey");
        public static readonly ComponentResourceKey ControlHeaderFocusedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderFocusedBorderColorKey");
        public static readonly ComponentResourceKey ControlHeaderDisabledBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderDisabledBackgroundColorKey");
        public static readonly ComponentResourceKey ControlHeaderDisabledBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderDisabledBorderColorKey");
        /// <summary>
        /// Start of the header family without Color; the Foregrount spelling carries over, so a
        /// lookup spelled with a d would create a different key and match nothing defined under
        /// this one.
        /// </summary>
        public static readonly ComponentResourceKey ControlHeaderNormalForegrountKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalForegrountKey");
        public static readonly ComponentResourceKey ControlHeaderNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalBackgroundKey");
        public static readonly ComponentResourceKey ControlHeaderNormalBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderNormalBorderKey");
        public static readonly ComponentResourceKey ControlHeaderMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderMouseOverBackgroundKey");
        public static readonly ComponentResourceKey ControlHeaderMouseOverBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderMouseOverBorderKey");
        /// <summary>
        /// State-specific header keys in this family again come as background and border pairs per
        /// state, independent from the ColorKey ids above.
        /// </summary>
        public static readonly ComponentResourceKey ControlHeaderPressedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderPressedBackgroundKey");
        public static readonly ComponentResourceKey ControlHeaderPressedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderPressedBorderKey");
        public static readonly ComponentResourceKey ControlHeaderFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderFocusedBackgroundKey");
        public static readonly ComponentResourceKey ControlHeaderFocusedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderFocusedBorderKey");
        public static readonly ComponentResourceKey ControlHeaderDisabledBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderDisabledBackgroundKey");
        public static readonly ComponentResourceKey ControlHeaderDisabledBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "ControlHeaderDisabledBorderKey");

        /// <summary>
        /// Menu keys begin with thirteen ColorKey ids: two foregrounds, one icon background, and
        /// background plus border ids for normal, mouse-over, pressed, focused and disabled states.
        /// </summary>
        public static readonly ComponentResourceKey MenuForegroundNormalColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuForegroundNormalColorKey");
        public static readonly ComponentResourceKey MenuForegroundDisabledColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuForegroundDisabledColorKey");
        /// <summary>
        /// The icon background id stands apart from the per-state pairs, so a menu template can
        /// give the icon column one resource regardless of item state.
        /// </summary>
        public static readonly ComponentResourceKey MenuIconBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuIconBackgroundColorKey");
        public static readonly ComponentResourceKey MenuNormalBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuNormalBackgroundColorKey");
        public static readonly ComponentResourceKey MenuNormalBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuNormalBorderColorKey");
        public static readonly ComponentResourceKey MenuMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey MenuMouseOverBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuMouseOverBorderColorKey");
        /// <summary>
        /// Pressed, focused and disabled menu ids follow the same background-and-border pairing;
        /// each pair must be defined for its state trigger to resolve.
        /// </summary>
        public static readonly ComponentResourceKey MenuPressedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuPressedBackgroundColorKey");
        public static readonly ComponentResourceKey MenuPressedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuPressedBorderColorKey");
        public static readonly ComponentResourceKey MenuFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuFocusedBackgroundColorKey");
        public static readonly ComponentResourceKey MenuFocusedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuFocusedBorderColorKey");
        public static readonly ComponentResourceKey MenuDisabledBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuDisabledBackgroundColorKey");
        public static readonly ComponentResourceKey MenuDisabledBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuDisabledBorderColorKey");

        /// <summary>
        /// Four menu glyph ColorKey ids, one per state, separate from both the control glyph keys
        /// and the scroll-bar glyph keys because all three groups use different id strings.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalMenuColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalMenuColorKey");
        public static readonly ComponentResourceKey GlyphPressedMenuColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedMenuColorKey");
        public static readonly ComponentResourceKey GlyphMouseOverMenuColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverMenuColorKey");
        public static readonly ComponentResourceKey GlyphDisabledMenuColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledMenuColorKey");

        /// <summary>
        /// Thirteen menu ids without Color, one for each ColorKey menu id above by name;
        /// definitions under these ids are not shared with the ColorKey menu ids.
        /// </summary>
        public static readonly ComponentResourceKey MenuForegroundNormalKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuForegroundNormalKey");
        public static readonly ComponentResourceKey MenuForegroundDisabledKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuForegroundDisabledKey");
        public static readonly ComponentResourceKey MenuIconBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuIconBackgroundKey");
        public static readonly ComponentResourceKey MenuNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuNormalBackgroundKey");
        public static readonly ComponentResourceKey MenuNormalBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuNormalBorderKey");
        public static readonly ComponentResourceKey MenuMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuMouseOverBackgroundKey");
        public static readonly ComponentResourceKey MenuMouseOverBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuMouseOverBorderKey");
        /// <summary>
        /// Menu pressed, focused and disabled keys in this family; adding or renaming one requires
        /// a matching change where the resource is defined, or state-triggered lookups fail.
        /// </summary>
        public static readonly ComponentResourceKey MenuPressedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuPressedBackgroundKey");
        public static readonly ComponentResourceKey MenuPressedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuPressedBorderKey");
        public static readonly ComponentResourceKey MenuFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuFocusedBackgroundKey");
        public static readonly ComponentResourceKey MenuFocusedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuFocusedBorderKey");
        public static readonly ComponentResourceKey MenuDisabledBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuDisabledBackgroundKey");
        public static readonly ComponentResourceKey MenuDisabledBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "MenuDisabledBorderKey");

        /// <summary>
        /// Menu glyph keys without Color for four states; a menu arrow or check mark template
        /// referencing them needs all four defined to resolve in every state.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalMenuKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalMenuKey");
        public static readonly ComponentResourceKey GlyphPressedMenuKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedMenuKey");
        public static readonly ComponentResourceKey GlyphMouseOverMenuKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverMenuKey");
        public static readonly ComponentResourceKey GlyphDisabledMenuKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledMenuKey");

        /// <summary>
        /// Dock manager keys in the ColorKey family: two title foregrounds, a highlight background
        /// and border, title background and border pairs for five states, and an overall background
        /// and border, sixteen in total.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerTitleForegroundNormalColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleForegroundNormalColorKey");
        public static readonly ComponentResourceKey DockManagerTitleForegroundDisabledColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleForegroundDisabledColorKey");
        /// <summary>
        /// The highlight pair is separate from the per-state title pairs, so highlighting can be
        /// themed without changing normal, mouse-over, pressed, focused or disabled title
        /// resources.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerHighlightBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerHighlightBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerHighlightBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerHighlightBorderColorKey");
        public static readonly ComponentResourceKey DockManagerTitleNormalBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleNormalBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerTitleNormalBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleNormalBorderColorKey");
        public static readonly ComponentResourceKey DockManagerTitleMouseOverBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleMouseOverBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerTitleMouseOverBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleMouseOverBorderColorKey");
        /// <summary>
        /// Pressed and focused title ids follow; each state has its own background and border id,
        /// matching the pairing used in the menu and header groups.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerTitlePressedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitlePressedBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerTitlePressedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitlePressedBorderColorKey");
        public static readonly ComponentResourceKey DockManagerTitleFocusedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleFocusedBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerTitleFocusedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleFocusedBorderColorKey");
        public static readonly ComponentResourceKey DockManagerTitleDisabledBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleDisabledBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerTitleDisabledBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleDisabledBorderColorKey");
        /// <summary>
        /// The dock manager background and border ids are not tied to any title state, giving the
        /// container itself a separate pair of resources from its title bar.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerBackgroundColorKey");
        public static readonly ComponentResourceKey DockManagerBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerBorderColorKey");

        /// <summary>
        /// Four dock manager glyph ColorKey ids, one per state, distinct by id from the menu and
        /// scroll-bar glyph keys.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalDockManagerColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalDockManagerColorKey");
        public static readonly ComponentResourceKey GlyphPressedDockManagerColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedDockManagerColorKey");
        public static readonly ComponentResourceKey GlyphMouseOverDockManagerColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverDockManagerColorKey");
        public static readonly ComponentResourceKey GlyphDisabledDockManagerColorKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledDockManagerColorKey");

        /// <summary>
        /// Dock manager keys without Color: sixteen mirror the ColorKey ids above by name, and four
        /// glyph ids close the group, twenty keys in all.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerTitleForegroundNormalKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleForegroundNormalKey");
        public static readonly ComponentResourceKey DockManagerTitleForegroundDisabledKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleForegroundDisabledKey");
        public static readonly ComponentResourceKey DockManagerHighlightBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerHighlightBackgroundKey");
        public static readonly ComponentResourceKey DockManagerHighlightBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerHighlightBorderKey");
        public static readonly ComponentResourceKey DockManagerTitleNormalBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleNormalBackgroundKey");
        public static readonly ComponentResourceKey DockManagerTitleNormalBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleNormalBorderKey");
        /// <summary>
        /// Mouse-over and pressed title ids in this family; a title template with triggers for both
        /// states resolves these two pairs independently.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerTitleMouseOverBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleMouseOverBackgroundKey");
        public static readonly ComponentResourceKey DockManagerTitleMouseOverBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleMouseOverBorderKey");
        public static readonly ComponentResourceKey DockManagerTitlePressedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitlePressedBackgroundKey");
        public static readonly ComponentResourceKey DockManagerTitlePressedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitlePressedBorderKey");
        public static readonly ComponentResourceKey DockManagerTitleFocusedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleFocusedBackgroundKey");
        public static readonly ComponentResourceKey DockManagerTitleFocusedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleFocusedBorderKey");
        public static readonly ComponentResourceKey DockManagerTitleDisabledBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleDisabledBackgroundKey");
        public static readonly ComponentResourceKey DockManagerTitleDisabledBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerTitleDisabledBorderKey");
        /// <summary>
        /// Background and border for the dock manager itself; they differ by id from the title
        /// keys, so defining one never satisfies a lookup for the other.
        /// </summary>
        public static readonly ComponentResourceKey DockManagerBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerBackgroundKey");
        public static readonly ComponentResourceKey DockManagerBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DockManagerBorderKey");
        /// <summary>
        /// Glyph keys without Color for the dock manager follow its other keys without a blank
        /// line, but they behave the same as any other key here, matched only by type and id.
        /// </summary>
        public static readonly ComponentResourceKey GlyphNormalDockManagerKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphNormalDockManagerKey");
        public static readonly ComponentResourceKey GlyphPressedDockManagerKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphPressedDockManagerKey");
        public static readonly ComponentResourceKey GlyphMouseOverDockManagerKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphMouseOverDockManagerKey");
        public static readonly ComponentResourceKey GlyphDisabledDockManagerKey = new ComponentResourceKey(typeof(ResourceKeys), "GlyphDisabledDockManagerKey");

        /// <summary>
        /// Text box validation keys: two ColorKey pairs followed by two pairs without Color; the
        /// Grop spelling in the selected-state ids is part of the id and must be matched exactly by
        /// definitions and lookups.
        /// </summary>
        public static readonly ComponentResourceKey TextBoxValidGropSelectedBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidGropSelectedBackgroundColorKey");
        public static readonly ComponentResourceKey TextBoxValidGropSelectedBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidGropSelectedBorderColorKey");
        /// <summary>
        /// The not-valid background and border ids are separate from the selected pair, so a
        /// validation template can show the invalid state with different resources than the
        /// selected state.
        /// </summary>
        public static readonly ComponentResourceKey TextBoxValidNotValidBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidNotValidBackgroundColorKey");
        public static readonly ComponentResourceKey TextBoxValidNotValidBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidNotValidBorderColorKey");
        /// <summary>
        /// Start of the text box validation keys without Color; they are independent of the
        /// ColorKey validation ids, and each must be defined under this exact id to resolve.
        /// </summary>
        public static readonly ComponentResourceKey TextBoxValidGropSelectedBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidGropSelectedBackgroundKey");
        public static readonly ComponentResourceKey TextBoxValidGropSelectedBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidGropSelectedBorderKey");
        public static readonly ComponentResourceKey TextBoxValidNotValidBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidNotValidBackgroundKey");
        public static readonly ComponentResourceKey TextBoxValidNotValidBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "TextBoxValidNotValidBorderKey");

        /// <summary>
        /// DigitalIO keys come as two ColorKey pairs, for blinking and on states, then the same
        /// four names without Color, eight keys in all.
        /// </summary>
        public static readonly ComponentResourceKey DigitalIOBlinkingBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOBlinkingBackgroundColorKey");
        public static readonly ComponentResourceKey DigitalIOBlinkingBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOBlinkingBorderColorKey");
        public static readonly ComponentResourceKey DigitalIOOnBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOOnBackgroundColorKey");
        public static readonly ComponentResourceKey DigitalIOOnBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOOnBorderColorKey");
        /// <summary>
        /// Blinking and on keys without Color; an element switching between these states by trigger
        /// or animation needs both pairs defined to avoid an unresolved reference in either state.
        /// </summary>
        public static readonly ComponentResourceKey DigitalIOBlinkingBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOBlinkingBackgroundKey");
        public static readonly ComponentResourceKey DigitalIOBlinkingBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOBlinkingBorderKey");
        public static readonly ComponentResourceKey DigitalIOOnBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOOnBackgroundKey");
        public static readonly ComponentResourceKey DigitalIOOnBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DigitalIOOnBorderKey");

        /// <summary>
        /// Window keys mix suffixes: two ids end in ColorKey, one in BrushKey and one in plain Key,
        /// so each must be referenced with exactly the suffix written here.
        /// </summary>
        public static readonly ComponentResourceKey WindowBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "WindowBorderColorKey");
        public static readonly ComponentResourceKey WindowInactiveBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "WindowInactiveBackgroundColorKey");
        /// <summary>
        /// This id ends in BrushKey while its neighbour ends in Key, and since lookup compares full
        /// id strings, neither suffix can be swapped for the other in a reference.
        /// </summary>
        public static readonly ComponentResourceKey WindowBorderBrushKey = new ComponentResourceKey(typeof(ResourceKeys), "WindowBorderBrushKey");
        public static readonly ComponentResourceKey WindowInactiveBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "WindowInactiveBackgroundKey");

        /// <summary>
        /// Device title keys in the ColorKey family: background, border and foreground, three ids
        /// kept separate from the device body keys below.
        /// </summary>
        public static readonly ComponentResourceKey DeviceTitleBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleBackgroundColorKey");
        public static readonly ComponentResourceKey DeviceTitleBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleBorderColorKey");
        public static readonly ComponentResourceKey DeviceTitleForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleForegroundColorKey");

        /// <summary>
        /// Device body ColorKey ids for background, border and foreground; their ids differ from
        /// the title ids only by the word Title, which is enough to make them distinct keys.
        /// </summary>
        public static readonly ComponentResourceKey DeviceBackgroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceBackgroundColorKey");
        public static readonly ComponentResourceKey DeviceBorderColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceBorderColorKey");
        public static readonly ComponentResourceKey DeviceForegroundColorKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceForegroundColorKey");

        /// <summary>
        /// Device title keys without Color, three ids that resolve independently of the device
        /// title ColorKey ids above.
        /// </summary>
        public static readonly ComponentResourceKey DeviceTitleBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleBackgroundKey");
        public static readonly ComponentResourceKey DeviceTitleBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleBorderKey");
        public static readonly ComponentResourceKey DeviceTitleForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceTitleForegroundKey");

        /// <summary>
        /// Device body keys without Color close the class; adding a new key after them needs only
        /// another static readonly field with a unique id, since nothing else in the class
        /// enumerates or registers these fields.
        /// </summary>
        public static readonly ComponentResourceKey DeviceBackgroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceBackgroundKey");
        public static readonly ComponentResourceKey DeviceBorderKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceBorderKey");
        /// <summary>
        /// The last field ends the list; because the fields are initialised in textual order by the
        /// static initialiser and none reads another, appending or reordering keys does not change
        /// any key's value.
        /// </summary>
        public static readonly ComponentResourceKey DeviceForegroundKey = new ComponentResourceKey(typeof(ResourceKeys), "DeviceForegroundKey");
    }
}
