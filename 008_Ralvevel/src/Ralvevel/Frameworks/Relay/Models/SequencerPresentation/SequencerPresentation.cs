/*
 * Lets the host framework store sequencer data and sequencer test results as XML, show them, and
 * edit them. SequencerData holds one XML element. Its open command shows a modal sequencer window
 * loaded from that element, and when the window closes the window's XML is assigned back to the
 * property. The three result classes work out their state from assessment view models. Each type
 * converter writes a result to XML and reads it back. SequencerHelper rebuilds view models from
 * XML by loading a model first, and it lazily creates one SeqVM that every opened window shares.
 */
using Ralvevel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using Sequencer.Model;
using Sequencer.View;
using Sequencer.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.SequencerPresentation
{
  [TypeConverter(typeof (ResultSequencerTimeTypeConverter))]
  public class ResultSequencerTime : Result
  {
    /// <summary>
    /// Used by the converter for an empty element, so TimeAssessments stays null.
    /// </summary>
    public ResultSequencerTime()
    {
    }

    public ResultSequencerTime(TimeAssessmentsVM times, LocalString description = null, LocalString descriptionExtended = null)
      : base(description, descriptionExtended)
    {
      // SetTimes reads times.Assessments right away, so times must not be null.
      this.SetTimes(times);
    }

    public TimeAssessmentsVM TimeAssessments { get; private set; }

    /// <summary>
    /// An empty list leaves TimeAssessments null and the state Empty. Any later reader of
    /// TimeAssessments must allow for that.
    /// </summary>
    private void SetTimes(TimeAssessmentsVM times)
    {
      if (times.Assessments.Count == 0)
      {
        this.SetState(ResultState.Empty, null);
      }
      else
      {
        this.TimeAssessments = times;
        // Only a failed assessment (0) makes the result NotOK. No result (-1) counts as passed, so
        // results [1, -1] give OK.
        this.SetState(times.Assessments.Any<TimeAssessmentVM>(x => x.IsResOk == (int)global::Sequencer.emAssessmentResultType.Failed) ? ResultState.NotOK : ResultState.OK, null);
      }
    }
  }

  [TypeConverter(typeof (SequencerDataTypeConverter))]
  public class SequencerData : NotificationBaseStructure, ICloneable
  {
    /// <summary>
    /// English text with a Russian translation, built once in the static constructor and passed as
    /// the label to StateMessanger.Evaluate.
    /// </summary>
    private static readonly LocalString Message;
    private XElement _XML;
    private SeqWnd _Window;
    private ICommand _OpenCommand;

    static SequencerData()
    {
      LocalString message = new LocalString("Open and edit the data of sequence generator");
      message.Add("ru-RU", "Открытие и редактирование данных генератора последовательностей");
      SequencerData.Message = message;
    }

    public SequencerData()
    {
    }

    public SequencerData(XElement xml)
    {
      // Only the reference is stored, and Clone passes the same reference on, so a clone and its
      // source share one XElement and an in-place edit shows in both.
      this._XML = xml;
    }

    public XElement XML
    {
      get
      {
        return this._XML;
      }
      set
      {
        this.SetStructureProperty<XElement>("XML", value, ref this._XML);
      }
    }

    public object Clone()
    {
      return new SequencerData(this._XML);
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      // Unsubscribing drops the window's reference to this object through the handler, since a new
      // window is created and subscribed on every open.
      this._Window.Closed -= new EventHandler(this.Window_Closed);
      this.XML = this._Window.ViewModel.GetXElement;
    }

    public ICommand OpenCommand
    {
      get
      {
        // Created on the first read and then the same instance is returned each time.
        this._OpenCommand = this._OpenCommand ?? new RelayCommand(new Action<object>(param => this.OpenCommandEval(param)));
        return this._OpenCommand;
      }
    }

    private void OpenCommandEval(object param)
    {
      StateMessanger.Evaluate(SequencerData.Message.GetValue(null, false), () =>
      {
        // Each open creates a new window but gives it the shared view model from SequencerHelper,
        // which is why _XML is reloaded into it before showing.
        this._Window = new SeqWnd(true, SequencerHelper.SequencerVMInstance);
        this._Window.Closed += new EventHandler(this.Window_Closed);
        // Owner is set only when the command parameter is a DependencyObject, such as a control
        // passed as CommandParameter. Window.GetWindow finds its hosting window. Any exception is
        // swallowed, so the dialog still opens, just without an owner.
        if (param is DependencyObject)
        {
          try
          {
            this._Window.Owner = Window.GetWindow(param as DependencyObject);
          }
          catch
          {
          }
        }
        // The Closed subscription comes first, so closing the dialog always writes the edited XML
        // back. ShowDialog blocks until the user closes the window.
        this._Window.ViewModel.LoadFromXElement(this._XML, false);
        this._Window.ShowDialog();
      }, true);
    }
  }

  public class SequencerDataTypeConverter : XElementGenericTypeConverter<SequencerData>
  {
    public override SequencerData ConvertGenericFromXml(XElement xmlValue)
    {
      // Any other element name gives null instead of a SequencerData.
      if (xmlValue == null || !(xmlValue.Name.LocalName == "SequencerData"))
        return null;
      // The payload is the first child node. If that node is not an element, such as text, the as
      // cast gives null and the data holds null XML.
      return new SequencerData(xmlValue.FirstNode as XElement);
    }

    public override XElement ConvertGenericToXml(SequencerData value)
    {
      // Null XML adds no content, giving an empty SequencerData element, which reads back as null
      // XML.
      return new XElement("SequencerData", value.XML);
    }

    public override DisplayString ConvertGenericToDisplayString(SequencerData value)
    {
      // The display text is the same for all content.
      return new DisplayString("[]");
    }
  }

  public class ResultSequencerTimeTypeConverter : XElementGenericTypeConverter<ResultSequencerTime>
  {
    public override ResultSequencerTime ConvertGenericFromXml(XElement xmlValue)
    {
      return ResultSequencerTimeTypeConverter.FromXml(xmlValue);
    }

    public static ResultSequencerTime FromXml(XElement xmlValue)
    {
      // Other element names give null. A non-empty element is expected to contain a Times child
      // whose first node is the assessments element.
      if (!(xmlValue.Name.LocalName == "ResultSequencerTime"))
        return null;
      if (!xmlValue.IsEmpty)
        return new ResultSequencerTime(SequencerHelper.CreateTimeAssessmentsVM(xmlValue.Element("Times").FirstNode as XElement), null, null);
      // A bare element, as ToXml writes when IsValid has no value, reads back as a result with no
      // times.
      return new ResultSequencerTime();
    }

    public override XElement ConvertGenericToXml(ResultSequencerTime result)
    {
      return ResultSequencerTimeTypeConverter.ToXml(result);
    }

    public static XElement ToXml(ResultSequencerTime result)
    {
      XElement xelement = new XElement("ResultSequencerTime");
      // Times is written only when IsValid has a value, matching the empty-element branch of
      // FromXml.
      if (result.IsValid.HasValue)
        xelement.Add(new XElement("Times", result.TimeAssessments.GetMdl.GetXElement));
      return xelement;
    }
  }

  public static class SequencerHelper
  {
    private static SeqVM _SequencerVM;

    public static SeqVM SequencerVMInstance
    {
      get
      {
        // One instance is created on the first read and returned for all later reads, so every
        // sequencer window shares its state.
        if (SequencerHelper._SequencerVM == null)
          SequencerHelper._SequencerVM = new SeqVM(true);
        return SequencerHelper._SequencerVM;
      }
    }

    public static TimeAssessmentsVM CreateTimeAssessmentsVM(XElement xml)
    {
      // XML is loaded into a model first and the view model is then built from that model.
      // CreateStateAssessmentVM uses the same two steps.
      TimeAssessments timeAssessments = new TimeAssessments();
      timeAssessments.LoadFromXElement(xml);
      TimeAssessmentsVM timeAssessmentsVm = new TimeAssessmentsVM();
      timeAssessmentsVm.LoadFromModel(timeAssessments);
      return timeAssessmentsVm;
    }

    public static StateAssessmentVM[] CreateStateAssessmentsVM(XElement container)
    {
      List<StateAssessmentVM> list = new List<StateAssessmentVM>();
      // Each direct child becomes one view model, in document order, and an empty container gives
      // an empty array. The state converter passes the ResultSequencerState element itself as the
      // container, matching the children ToXml writes.
      foreach (XElement xml in container.Elements())
        list.Add(SequencerHelper.CreateStateAssessmentVM(xml));
      return list.ToArray();
    }

    public static StateAssessmentVM[] CreateStateAssessmentsVM(BanksVM banks)
    {
      // The array matches the bank count and keeps index order. Each assessment is serialised to
      // XML and reloaded, so the result holds fresh view models rather than the banks' own
      // objects.
      int count = banks.BanksList.Count;
      StateAssessmentVM[] stateAssessmentVmArray = new StateAssessmentVM[count];
      for (int index = 0; index < count; ++index)
        stateAssessmentVmArray[index] = SequencerHelper.CreateStateAssessmentVM(banks.BanksList[index].StateAssessment.GetMdl.GetXElement);
      return stateAssessmentVmArray;
    }

    private static StateAssessmentVM CreateStateAssessmentVM(XElement xml)
    {
      StateAssessment stateAssessment = new StateAssessment();
      stateAssessment.LoadFromXElement(xml, stateAssessment.Retom);
      StateAssessmentVM statteAssessmentVm = new StateAssessmentVM();
      statteAssessmentVm.LoadFromModel(stateAssessment);
      return statteAssessmentVm;
    }
  }

  [TypeConverter(typeof (ResultSeqencerBaseTypeConverter))]
  public class ResultSequencerBase : Result
  {
    public ResultSequencerBase()
    {
    }

    public ResultSequencerBase(ResultState state, LocalString description = null, LocalString descriptionExtended = null)
      : base(description, descriptionExtended)
    {
      // The state is taken as given, and no assessments are kept.
      this.SetState(state, null);
    }
  }

  public class ResultSeqencerBaseTypeConverter : XElementGenericTypeConverter<ResultSequencerBase>
  {
    public override ResultSequencerBase ConvertGenericFromXml(XElement xmlValue)
    {
      return ResultSeqencerBaseTypeConverter.FromXml(xmlValue);
    }

    public static ResultSequencerBase FromXml(XElement xmlValue)
    {
      if (!(xmlValue.Name.LocalName == "ResultSequencer"))
        return null;
      XAttribute xattribute = xmlValue.Attribute("State");
      // A missing State attribute means Empty. Any present value must convert to ResultState.
      return new ResultSequencerBase(xattribute == null ? ResultState.Empty : ConvertionHelper.ConvertTo<ResultState>(xattribute.Value, false, null), null, null);
    }

    public override XElement ConvertGenericToXml(ResultSequencerBase result)
    {
      return ResultSeqencerBaseTypeConverter.ToXml(result);
    }

    public static XElement ToXml(ResultSequencerBase result)
    {
      XElement xelement = new XElement("ResultSequencer");
      // The State attribute is written only when a state exists, so a missing attribute reads back
      // as Empty.
      if (result.IsValid.HasValue)
        xelement.Add(new XAttribute("State", result.ResultState.ConvertToString(false, null)));
      return xelement;
    }
  }

  [TypeConverter(typeof (ResultSequencerStateTypeConverter))]
  public class ResultSequencerState : Result
  {
    public ResultSequencerState()
    {
    }

    public ResultSequencerState(StateAssessmentVM[] states, LocalString description = null, LocalString descriptionExtended = null)
      : base(description, descriptionExtended)
    {
      this.SetStates(states);
    }

    public StateAssessmentVM[] StateAssessments { get; private set; }

    private void SetStates(StateAssessmentVM[] allStates)
    {
      // Only assessments with IsContactsSelect set to true are kept. For example, with three
      // states and one selected, StateAssessments has length 1. With none selected, the state is
      // Empty and StateAssessments stays null.
      StateAssessmentVM[] states = allStates.Where(x => x.IsContactsSelect == true).ToArray<StateAssessmentVM>();
      if (states.Length == 0)
      {
        this.SetState(ResultState.Empty, null);
      }
      else
      {
        this.StateAssessments = states;
        // As with times, no result (-1) counts as passed. Only a failed assessment (0) gives NotOK.
        this.SetState(states.Any<StateAssessmentVM>(x => x.Res == (int)global::Sequencer.emAssessmentResultType.Failed) ? ResultState.NotOK : ResultState.OK, null);
      }
    }
  }

  public class ResultSequencerStateTypeConverter : XElementGenericTypeConverter<ResultSequencerState>
  {
    public override ResultSequencerState ConvertGenericFromXml(XElement xmlValue)
    {
      return ResultSequencerStateTypeConverter.FromXml(xmlValue);
    }

    public static ResultSequencerState FromXml(XElement xmlValue)
    {
      if (!(xmlValue.Name.LocalName == "ResultSequencerState"))
        return null;
      // The element's children are the assessments. An empty element gives a default result.
      if (!xmlValue.IsEmpty)
        return new ResultSequencerState(SequencerHelper.CreateStateAssessmentsVM(xmlValue), null, null);
      return new ResultSequencerState();
    }

    public override XElement ConvertGenericToXml(ResultSequencerState result)
    {
      return ResultSequencerStateTypeConverter.ToXml(result);
    }

    public static XElement ToXml(ResultSequencerState result)
    {
      XElement xelement = new XElement("ResultSequencerState");
      if (result.IsValid.HasValue)
      {
        // Only the selected assessments kept by SetStates are written. Reading them back applies
        // the selection filter again to items that already passed it.
        foreach (StateAssessmentVM stateAssessment in result.StateAssessments)
          xelement.Add(stateAssessment.GetMdl.GetXElement);
      }
      return xelement;
    }
  }
}
