/*
 * Groups analog output channels that share one frequency and keeps their frequencies in step.
 * Adding a channel either seeds LockedFreq from that channel, when no frequency is set yet, or
 * forces the channel to LockedFreq when locking is on; either way the oscillator subscribes to the
 * channel's Freq notifications. A change to one channel's frequency is then copied to the other
 * non-DC channels, and assigning LockedFreq writes to every channel. IsBase, IsFreqLocked and
 * LockedFreq are saved as XML elements after the base content.
 */
using RetBase.Log;
using RetBase.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace QuaneDor.Info.Base
{
  public class SystemOscillator : ChildNode
  {
    public SystemOscillator()
      : this(true)
    {
    }

    #region Fields

    private bool m_bIsBase = true;
    private bool m_bIsFreqLocked = true;
    private ObservableCollection<AnalogOutputInfo> _retomChanelsList = new ObservableCollection<AnalogOutputInfo>();
    private double m_dLockedFreq = double.NaN;

    #endregion

    public SystemOscillator(bool isBase=true)
      : base()
    {
      this.m_bIsBase = isBase;
      this.m_bIsFreqLocked = true;
      this._retomChanelsList.CollectionChanged += RetomChanelsList_CollectionChanged;
    }

    private void RetomChanelsList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          foreach (IAnalogInfo item in e.NewItems)
          {
            // The first channel added while LockedFreq is NaN sets it, and the LockedFreq setter
            // writes that value to every channel in the list, including the new one. Later
            // channels are overwritten only while IsFreqLocked is true; when unlocked they keep
            // their own frequency.
            if (double.IsNaN(this.LockedFreq))
              this.LockedFreq = item.Freq.Value;
            else if (this.IsFreqLocked)
              item.Freq.Value = this.LockedFreq;
            // Добавление обработчика события изменения значений
            if (item.Freq is INotifyPropertyChanged)
              ((INotifyPropertyChanged)item.Freq).PropertyChanged += SystemOscillatorFreq_PropertyChanged;
          }
          break;

        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          // Only the handler is removed; the channel's frequency and LockedFreq stay as they are.
          foreach (IAnalogInfo item in e.OldItems)
            if (item.Freq is INotifyPropertyChanged)
              ((INotifyPropertyChanged)item.Freq).PropertyChanged -= SystemOscillatorFreq_PropertyChanged;
          break;
      }
    }

    private void SystemOscillatorFreq_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Вернуть канал, частота которого был изменен
      var data = (IAnalogData)sender;
      if (data == null)
        return;

      IAnalogInfo item = null;
      // Single finds the channel that owns the changed Freq object, compared by reference. If no
      // channel or more than one matches, the exception is logged and the change is not passed on.
      try { item = this._retomChanelsList.Single((AnalogOutputInfo p) => p.Freq == data); }
      catch (Exception exc) { Logging.LogWriteException(exc); return; }

      // The change is passed on only while locked, only for a change of Value, and never from or
      // to a DC channel. A target channel takes the new frequency when the value lies within its
      // Min to Max range, with epsilon tolerance; otherwise it takes it only when its magnitude is
      // not zero. For example, for a target with range 40 to 60, a new value of 70 is copied only
      // if that channel's magnitude is nonzero.
      if (this.IsFreqLocked && e.PropertyName.Equals("Value")
        && item.ChanelType != AnalogChanelIDEnum.DC)
        foreach (var tItem in this._retomChanelsList) // Обработка изменения частоты
           // Перебрать каналы данной системы кроме выбранного
          if (!object.ReferenceEquals(tItem, item) && tItem.ChanelType != AnalogChanelIDEnum.DC)
            if ((data.Value - tItem.Freq.Min >= -GlobalConstants.epsilon) && (tItem.Freq.Max - data.Value >= -GlobalConstants.epsilon))
              // Установить значение частоты в выбранный канал
              tItem.Freq.Value = data.Value;
            else if (Math.Abs(tItem.Magnitude.Value) > GlobalConstants.epsilon)
              tItem.Freq.Value = data.Value;
    }

    #region Properties

    public bool IsBase {
      get { return this.m_bIsBase; }
    }

    public bool IsFreqLocked
    {
      get { return this.m_bIsFreqLocked; }
      set { this.m_bIsFreqLocked = value; }
    }

    public double LockedFreq
    {
      get { return this.m_dLockedFreq; }
      set
      {
        // The value is written to every channel, DC ones included, whether or not IsFreqLocked is
        // set.
        this.m_dLockedFreq = value;
        foreach (AnalogOutputInfo tItem in this._retomChanelsList)
          tItem.Freq.Value = value;
      }
    }

    public IList<AnalogOutputInfo> RetomChanelsList
    {
      get { return _retomChanelsList; }
    }

    #endregion

    protected override void ParseXmlElement(XmlReader reader)
    {
      switch (reader.LocalName)
      {
        // A value that cannot be parsed is logged and replaced by false, false or NaN
        // respectively. The fields are set directly, so reading LockedFreq does not push it into
        // the channels.
        case "IsBase":
          try { this.m_bIsBase = reader.ReadElementContentAsBoolean(); }
          catch (Exception exc) { Logging.LogWriteException(exc); this.m_bIsBase = false; }
          break;
        case "IsFreqLocked":
          try { this.m_bIsFreqLocked = reader.ReadElementContentAsBoolean(); }
          catch (Exception exc) { Logging.LogWriteException(exc); this.m_bIsFreqLocked = false; }
          break;
        case "LockedFreq":
          try { this.m_dLockedFreq = reader.ReadElementContentAsDouble(); }
          catch (Exception exc) { Logging.LogWriteException(exc); this.m_dLockedFreq = double.NaN; }
          break;
        default:
          base.ParseXmlElement(reader);
          break;
      }
    }
    
    public override void WriteXml(XmlWriter writer)
    {
      base.WriteXml(writer);

      writer.WriteStartElement("IsBase");
      writer.WriteValue(this.IsBase);
      writer.WriteEndElement();

      writer.WriteStartElement("IsFreqLocked");
      writer.WriteValue(this.IsFreqLocked);
      writer.WriteEndElement();

      writer.WriteStartElement("LockedFreq");
      writer.WriteValue(this.LockedFreq);
      writer.WriteEndElement();
    }
  }
}
