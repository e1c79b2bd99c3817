/*
 * Models one analog measurement channel as a node in a tree of channels, holding magnitude, phase
 * and frequency data objects, a list of allowed working ranges and the range currently in use. A
 * group node (virtual channel) holds child channels and derives its own limits from them according
 * to its union mode. Changes travel both ways: a new ChanelType is pushed down to every child,
 * while status changes and value-change callbacks climb to the parent. The node round-trips
 * through XML with WriteXml and ParseXmlElement, and ReadXml raises a flag that mutes
 * collection-change side effects while children are being loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using RetBase;
using RetBase.Tools;

using QuaneDor.Info.Base;
using RetBase.Log;
using RetBase.Sequencer;
using NotifyPropertyChanged = RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info.ViewModel
{
	/// <summary>
	/// Setters below compare with the stored value and return early, so notifications and cascades
	/// to parent or children fire only on a real change.
	/// </summary>
	[RetBase.NotifyPropertyChanged.Magic]
	public class AnalogInfo : RetomChildNode<IAnalogInfo>, IAnalogInfo, IGuid
	{
		/// <summary>
		/// Описание канала
		/// </summary>
		public AnalogInfo(IInfo infoBase, bool isVirtual = false)
			: base(infoBase, isVirtual)
		{
		}

		/// <summary>
		/// Chains to the main constructor with no info object and a non-virtual node, so the range
		/// list keeps its empty default and the data objects stay null unless a derived class or
		/// ParseXmlElement creates them.
		/// </summary>
		public AnalogInfo()
			: this(null)
		{
		}

		/// <param name="infoBase">Дополнительная информация, передаваемая при инициализации</param>
		/// <param name="retom">Связанный компонент</param>
		/// <param name="rangeList">Допустимые диапазоны работы АЦП</param>
		/// <param name="chanelDefaultType">Физический тип канала</param>
		protected AnalogInfo(IInfo infoBase, Retom retom, IList<AnalogRange> rangeList, AnalogChanelIDEnum chanelDefaultType)
			: base(retom, infoBase, false)
		{
			// Replaces the default empty range list with the one supplied, which may be null;
			// RangeList users such as IsHaveRange, the SelectedRange setter and SetMinMaxFromRange
			// check for null before use.
			m_pRangeList = rangeList;
			// ChanelTypeDefault has no setter, so it is fixed here or by the XML parser; removed
			// children fall back to it.
			m_eChanelTypeDefault = chanelDefaultType;
		}


        #region IAnalogInfo
		#region >> Members
		/// <summary>
		/// NC is both the starting status and the value restored when the persisted status is not
		/// loaded from XML.
		/// </summary>
		private AnalogChanelStatusEnum m_eChanelStatus = AnalogChanelStatusEnum.NC;
		/// <summary>
		/// NaN marks an unset rate; because Math.Abs(NaN - value) is never below epsilon, the first
		/// assignment through the setter always goes through.
		/// </summary>
		private double m_dSampleRate = double.NaN;
		private SourceTypeEnum m_eSourceType;
		private AnalogChanelIDEnum m_eChanelTypeDefault;
		private AnalogChanelIDEnum m_eChanelType;
		/// <summary>
		/// An empty list by default makes IsHaveRange false until a derived constructor supplies
		/// real ranges.
		/// </summary>
		private IList<AnalogRange> m_pRangeList = new List<AnalogRange>() { };
		/// <summary>
		/// These data fields are disposed in Dispose, and while parsing XML they are created only
		/// when still null, so existing instances are reused and just reread.
		/// </summary>
		protected IAnalogData m_pMagnitudeData;
		protected IAnalogData m_pPhaseData;
		protected IAnalogData m_pFreqData;
		/// <summary>
		/// The setter only accepts members of RangeList, but the XML parser writes this field
		/// directly, which skips the min/max recalculation.
		/// </summary>
		AnalogRange m_pSelectedRande;
		AnalogDataUnionEnum m_eUnion;
		private VirtualTypeEnum m_eVirtualType = VirtualTypeEnum.None;
        #endregion

		#region >> Properties

		/// <summary>
		/// Источник данных
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		public virtual SourceTypeEnum SourceType
		{
			get { return m_eSourceType; }
			set
			{
                if (m_eSourceType == value)
                    return;

                m_eSourceType = value;
				RaisePropertyChanged("SourceType");
            }
		}
		/// <summary>
		/// Физический тип канала по умолчанию
		/// </summary>
		public AnalogChanelIDEnum ChanelTypeDefault
		{
			get { return m_eChanelTypeDefault; }
		}
		/// <summary>
		/// Физический тип канала
		/// </summary>
		/// <remarks>Заполняется драйвером для каждого отдельного типа (A{}/B{}/C{}/DC)</remarks>
		[NotifyPropertyChanged.NoMagic()]
		public virtual AnalogChanelIDEnum ChanelType
		{
			get { return m_eChanelType; }
			set
			{
                if (m_eChanelType == value)
                    return;

                m_eChanelType = value;
                // The range is re-picked for this node before children are updated; each child
                // then receives the same type through its own setter, which repeats the range
                // check and recurses further down the tree.
                ChangedChanelType();

                if (Count > 0)
                    foreach (IAnalogInfo gPhase in this)
                        gPhase.ChanelType = m_eChanelType;

				RaisePropertyChanged("ChanelType");
            }
		}
		/// <summary>
		/// Магнитуда (амплитуда)
		/// </summary>
		public virtual IAnalogData Magnitude
		{
			get { return m_pMagnitudeData; }
		}
		/// <summary>
		/// Фаза
		/// </summary>
		public virtual IAnalogData Phase
		{
			get { return m_pPhaseData; }
		}
		/// <summary>
		/// Частота
		/// </summary>
		public virtual IAnalogData Freq
		{
			get { return m_pFreqData; }
		}
		/// <summary>
		/// Статус измерительного канала
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		[Value]
		public AnalogChanelStatusEnum ChanelStatus
		{
			get { return m_eChanelStatus; }
			set
			{
                if (m_eChanelStatus == value)
                    return;

                    m_eChanelStatus = value;

				// After storing the new value, a child rebuilds its parent's status as the bitwise
				// OR of all siblings' statuses, this one included, and assigns it through the
				// parent's setter, so the aggregation climbs level by level. Example: siblings
				// with flags A and B give the parent A|B.
				if (Parent != null && Parent is AnalogInfo)
				{
					var nParent = Parent;
					AnalogChanelStatusEnum nStatus = AnalogChanelStatusEnum.NC;
					for (int i = 0; i < nParent.Count; i++)
					{
						// The first child seeds the result instead of OR-ing onto NC, so NC does
						// not leak into the combined value.
						if (i == 0) nStatus = nParent[i].ChanelStatus;
						else nStatus |= nParent[i].ChanelStatus;
					}
					nParent.ChanelStatus = nStatus;
				}

				RaisePropertyChanged("ChanelStatus");
            }
		}
		/// <summary>
		/// Частота дискретизации
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		public double SampleRate
		{
			get { return m_dSampleRate; }
			set
			{
                // Changes smaller than the shared epsilon are treated as no change and raise
                // nothing.
                if (Math.Abs(m_dSampleRate - value) < GlobalConstants.epsilon)
                    return;
                
                m_dSampleRate = value;
                Raise();
            }
		}
		/// <summary>
		/// Список возможных диапазонов работы входного канала
		/// </summary>
		public IList<AnalogRange> RangeList
		{
			get { return m_pRangeList; }
		}
		/// <summary>
		/// Используемый диапазон
		/// </summary>
		/// <remarks>Может использоваться только для физических каналов</remarks>
		[NotifyPropertyChanged.NoMagic()]
		public virtual AnalogRange SelectedRange
		{
			get { return m_pSelectedRande; }
			set
			{
                // The reference check comes first, then membership: a value that is not contained
                // in RangeList, or any value while the list is null, is ignored without
                // notification.
                if (m_pSelectedRande == value) return;
                
                if (m_pRangeList == null || !m_pRangeList.Contains(value)) return;
                m_pSelectedRande = value;

				// Limits are recomputed before the notification so listeners already see the new
				// Min and Max.
				SetMinMaxFromRange();
				RaisePropertyChanged("SelectedRange");
            }
		}
		/// <summary>
		/// Есть ли допустимые диапазоны работы
		/// </summary>
		/// <remarks>Для физических объектов высчитывается автоматически</remarks>
		public Boolean IsHaveRange
		{
			get { return m_pRangeList != null && m_pRangeList.Count > 0; }
		}

		/// <summary>
		/// Установить макисмумы и минимумы первода из выставленного диапазона
		/// </summary>
		internal virtual void SetMinMaxFromRange()
		{
			if (m_pRangeList == null) return;

			if (Magnitude is AnalogData)
			{
				// Magnitude bounds are scaled by √2 and truncated only when the selected range is
				// not DC, the current frequency value is zero within epsilon, and that value also
				// lies inside the range's frequency bounds widened by epsilon; otherwise they are
				// copied unchanged. Example: a range magnitude max of 100 becomes
				// Math.Truncate(141.42…) = 141.
				var is50Hz = !SelectedRange.IsDC && Math.Abs(Freq.Value) < GlobalConstants.epsilon;
				if (is50Hz) is50Hz = (SelectedRange.Freq.MinValue - GlobalConstants.epsilon) <= Freq.Value && (SelectedRange.Freq.MaxValue + GlobalConstants.epsilon) >= Freq.Value;

				var data = (AnalogData)Magnitude;
				data.Min = is50Hz ? Math.Truncate(SelectedRange.Magnitude.MinValue * Math.Sqrt(2)) : SelectedRange.Magnitude.MinValue;
				data.Max = is50Hz ? Math.Truncate(SelectedRange.Magnitude.MaxValue * Math.Sqrt(2)) : SelectedRange.Magnitude.MaxValue;
			}
			// Phase and frequency limits are copied straight from the range; only data objects of
			// concrete type AnalogData are touched, other IAnalogData implementations keep their
			// limits.
			if (Phase is AnalogData)
			{
				var data = (AnalogData)Phase;
				data.Min = SelectedRange.Phase.MinValue;
				data.Max = SelectedRange.Phase.MaxValue;
			}
			if (Freq is AnalogData)
			{
				var data = (AnalogData)Freq;
				data.Min = SelectedRange.Freq.MinValue;
				data.Max = SelectedRange.Freq.MaxValue;
			}
		}

		/// <summary>
		/// Способ объединения измерения напряжения
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		public virtual AnalogDataUnionEnum Union
		{
			get
			{
				// For a voltage source with more than two children the getter reports Parallel
				// whatever is stored, except when there are exactly three children, the first
				// child's component Type as an int is from 61 up to 70, and some child has default
				// type A2; then the stored mode is returned. Example: a voltage group of four
				// children always reads Parallel.
				if (SourceType == SourceTypeEnum.Voltage &&
					Count > 2) // в драйвере F650 делают блоки по 3 канала (не объединены, но выглядят как UnionSemma) (выдираем хак)
				{
					if (Count == 3 && this[0].ParentRetom != null && (int)this[0].ParentRetom.Type >= 61 && (int)this[0].ParentRetom.Type < 71)
					{
						var nA2 = this.Any<IAnalogInfo>((x) => x.ChanelTypeDefault == AnalogChanelIDEnum.A2);
						if (nA2) return m_eUnion;
					}
					return AnalogDataUnionEnum.Parallel;
				}
				else return m_eUnion;
			}
			set
			{
                if (m_eUnion == value) return;
                
                // The setter always writes the stored field, so reading Union back may still
                // differ from the value just set when the getter override above applies.
                m_eUnion = value;
                RaisePropertyChanged("Union");
            }
		}

		/// <summary>
		/// Способ объединения виртуального аналогового регистратора
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		public virtual VirtualTypeEnum VirtualType
		{
			get { return m_eVirtualType; }
			set
			{
                if (m_eVirtualType == value) return;
                
                m_eVirtualType = value;
                Raise();
            }
		}
		#endregion
        #endregion

		/// <summary>
		/// Установить данные из объекта секвенсора
		/// </summary>
		/// <param name="sequencerChanel">Измерительный канал</param>
		public virtual void SetFromSequencer(IAnalogChanel sequencerChanel)
		{
			// A null channel is ignored; otherwise Magnitude, Phase and Freq must already exist,
			// since both their Value and CalculateValue are set from the same sequencer numbers.
			if (sequencerChanel == null) return;

			IsEnabled = sequencerChanel.IsEnabled;
			Magnitude.Value = sequencerChanel.Amp;
			Phase.Value = sequencerChanel.Angle;
			Freq.Value = sequencerChanel.Freq;

			Magnitude.CalculateValue = sequencerChanel.Amp;
			Phase.CalculateValue = sequencerChanel.Angle;
			Freq.CalculateValue = sequencerChanel.Freq;
		}

		/// <summary>
		/// Проверяет ли значение корректно
		/// </summary>
		[NotifyPropertyChanged.NoMagic()]
		public virtual bool IsValidateValue { get { return true; } }

        protected override void Dispose(bool disposing)
        {
            // Only data objects that implement IDisposable are disposed; the others are left
            // alone.
            if (m_pMagnitudeData != null && m_pMagnitudeData is IDisposable) ((IDisposable)m_pMagnitudeData).Dispose();
            if (m_pPhaseData != null && m_pPhaseData is IDisposable) ((IDisposable)m_pPhaseData).Dispose();
            if (m_pFreqData != null && m_pFreqData is IDisposable) ((IDisposable)m_pFreqData).Dispose();
        }
        #region Условия выбора измерений

        /// <summary>
        /// Получает аналоговые измерения, содержащиеся в указанном регистраторе
        /// </summary>
        /// <param name="retom">Регистратор</param>
        /// <returns>Аналоговые измерения, содержащиеся в указанном регистраторе</returns>
        public IEnumerable<AnalogInfo> GetChanelsContainsRetom(Retom retom)
        {
            // Each of these selectors delegates to the generic overload with AnalogInfo as the
            // element type, so results are typed for callers in this assembly.
            return this.GetChanelsContainsRetom<AnalogInfo>(retom);
        }
        /// <summary>
        /// Получает аналоговые измерения, содержащиеся хотя бы в одном из выбранных регитраторов
        /// </summary>
        /// <param name="retoms">Список регистраторов</param>
        /// <returns>Аналоговые измерения, содержащиеся хотя бы в одном из выбранных регитраторов</returns>
        public IEnumerable<AnalogInfo> GetChanelsContainsAnyRetoms(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAnyRetoms<AnalogInfo>(retoms);
        }
        /// <summary>
        /// Получает аналоговые измерения, содержащиеся одновременно во всех выбранных регитраторах
        /// </summary>
        /// <param name="retoms">Список регистраторов</param>
        /// <returns>Аналоговые измерения, содержащиеся одновременно во всех выбранных регитраторах</returns>
        public IEnumerable<AnalogInfo> GetChanelsContainsAllRetoms(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAllRetoms<AnalogInfo>(retoms);
        }
        #endregion

        /// <summary>
        /// The explicit interface member and the new Parent both cast the base parent, so they
        /// yield null at the root or when the parent is not an AnalogInfo.
        /// </summary>
        AnalogInfo IAnalogInfo.Parent { get { return Parent; } }

        /// <summary>
        /// The virtual channel (group) this channel belongs to, for the other assemblies.
        /// </summary>
        public new AnalogInfo Parent { get { return base.Parent as AnalogInfo; } }

		#region >> XML functions
		/// <summary>
		/// Записывает xml-файл, чтобы можно было загрузить обратно!
		/// </summary>
		/// <param name="writer">Записывающий объект в xmlns</param>
		public override void WriteXml(XmlWriter writer)
		{
			// Base content is written first, then this class's values; enums are stored by name,
			// and Union is written through its getter, so the computed mode rather than the stored
			// field reaches the file.
			base.WriteXml(writer);

			writer.WriteStartElement("Index");
			writer.WriteValue(Index);
			writer.WriteEndElement();

			writer.WriteElementString("SourceType", SourceType.ToString());
			writer.WriteElementString("ChanelTypeDefault", ChanelTypeDefault.ToString());
            writer.WriteElementString("ChanelType", ChanelType.ToString());
			writer.WriteElementString("ChanelStatus", ChanelStatus.ToString());
			
			writer.WriteStartElement("SampleRate");
			writer.WriteValue(SampleRate);
			writer.WriteEndElement();

			writer.WriteStartElement("Union");
			writer.WriteValue(Union.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("VirtualType");
			writer.WriteValue(VirtualType.ToString());
			writer.WriteEndElement();

			// Each data element carries the runtime type's Name and Namespace as attributes so the
			// parser can create the same type again; a null data object leaves an empty element.
			writer.WriteStartElement("Magnitude");
			if (Magnitude != null)
			{
				var nType = Magnitude.GetType();
				writer.WriteAttributeString("Name", nType.Name);
				writer.WriteAttributeString("Namespace", ChildNode.SetNameSpace(nType));
				if (Magnitude is IXmlSerializable) ((IXmlSerializable)Magnitude).WriteXml(writer);
			}
			writer.WriteEndElement();

			writer.WriteStartElement("Phase");
			if (Phase != null)
			{
				var nType = Phase.GetType();
				writer.WriteAttributeString("Name", nType.Name);
				writer.WriteAttributeString("Namespace", ChildNode.SetNameSpace(nType));
				if (Phase is IXmlSerializable) ((IXmlSerializable)Phase).WriteXml(writer);
			}
			writer.WriteEndElement();

			writer.WriteStartElement("Freq");
			if (Freq != null)
			{
				var nType = Freq.GetType();
				writer.WriteAttributeString("Name", nType.Name);
				writer.WriteAttributeString("Namespace", ChildNode.SetNameSpace(nType));
				if (Freq is IXmlSerializable) ((IXmlSerializable)Freq).WriteXml(writer);
			}
			writer.WriteEndElement();

            // Only the range GUID is stored; on reading it is matched against RangeList, so the
            // list must contain that range for the selection to be restored.
            writer.WriteStartElement("SelectedRange");
            if (SelectedRange != null)
                writer.WriteString(SelectedRange.GUID.ToString());
            writer.WriteEndElement();
		}
		/// <summary>
		/// Парсит элемент xml'а этого класса
		/// </summary>
		/// <param name="reader">xml-объект</param>
		protected override void ParseXmlElement(XmlReader reader)
		{
			// Dispatches on the element name; names not handled here fall through to the base
			// parser in the default branch.
			switch (reader.LocalName)
			{
				case "IsEnabled":
					// The base parser stores IsEnabled; the previous value is kept so a
					// notification is raised only when loading actually changed it.
					var nIsVisible = IsEnabled;
					base.ParseXmlElement(reader);
					if (nIsVisible != IsEnabled) RaisePropertyChanged("IsEnabled");
					break;

				#region переопределённые параметры
				case "SourceType":
					SourceTypeEnum nSourceType;
					// ReadElementString consumes the element even when TryParse fails, so an
					// unreadable value simply leaves the current one in place.
					if (!Enum.TryParse(reader.ReadElementString(), out nSourceType)) break;
					if (m_eSourceType == nSourceType) break;

					m_eSourceType = nSourceType;
					RaisePropertyChanged("SourceType");
					break;

				case "ChanelTypeDefault":
					AnalogChanelIDEnum nChanelTypeDefault;
					if (!Enum.TryParse(reader.ReadElementString(), out nChanelTypeDefault)) break;
					if (m_eChanelTypeDefault == nChanelTypeDefault) break;

					m_eChanelTypeDefault = nChanelTypeDefault;
					RaisePropertyChanged("ChanelTypeDefault");
					break;
				case "ChanelType":
					AnalogChanelIDEnum nChanelType;
					if (!Enum.TryParse(reader.ReadElementString(), out nChanelType)) break;
					if (m_eChanelType == nChanelType) break;

					m_eChanelType = nChanelType;
					RaisePropertyChanged("ChanelType");
					break;

				case "ChanelStatus":
					// IsLoadValue decides whether the persisted status is applied; when it is not,
					// the status is reset to NC and the element is passed to the base parser
					// instead.
					if (this.IsLoadValue("ChanelStatus"))
					{
						AnalogChanelStatusEnum StatusEnum;
						if (!Enum.TryParse(reader.ReadElementString(), out StatusEnum)) break;
						if (m_eChanelStatus == StatusEnum) break;

						m_eChanelStatus = StatusEnum;
						RaisePropertyChanged("ChanelStatus");
					}
					else
					{
						if (m_eChanelStatus != AnalogChanelStatusEnum.NC)
						{
							m_eChanelStatus = AnalogChanelStatusEnum.NC;
							RaisePropertyChanged("ChanelStatus");
						}
						base.ParseXmlElement(reader);
					}
					break;

				case "SampleRate":
					// The rate is written to the field without a notification, and
					// ReadElementContentAsDouble throws on non-numeric content.
					m_dSampleRate = reader.ReadElementContentAsDouble();
					break;

				case "Union":
					var nUnion = AnalogDataUnionEnum.None;
					Enum.TryParse(reader.ReadElementString(), out nUnion);
					if (m_eUnion == nUnion) break; //нет смысла менять, если значения равны

					// The comparison above uses the stored field, not the computed getter, and
					// assignment goes through the setter, which already notifies.
					Union = nUnion;
					RaisePropertyChanged("Union");
					break;

				case "VirtualType":
					// The parsed mode goes straight into the field with no notification.
					Enum.TryParse(reader.ReadElementString(), out m_eVirtualType);
					break;
				#endregion

				case "Retom":
					// An empty element has no content to read, so Read() steps past it; the data
					// and range cases below use the same pattern.
					if (reader.IsEmptyElement) { reader.Read(); break; }
                    Guid nRetomGuid;
                    if (!Guid.TryParse(reader.ReadElementContentAsString(), out nRetomGuid)) break;
                    // реальную привязку регистраторов произведём при загрузке всех подключений, которые есть в файле
                    break;

				#region Чтение физических аналоговых объектов
				case "Magnitude":
					if (reader.IsEmptyElement) { reader.Read(); break; }
					
					// The data type is rebuilt from the Name and Namespace attributes; if either
					// is missing the element goes to the base parser, an unknown type or one not
					// implementing IAnalogData throws, and a new instance needs a constructor
					// accepting this AnalogInfo.
					var mString = reader.GetAttribute("Name");
					var mNamespace = ChildNode.GetNameSpace(reader.GetAttribute("Namespace"));
					if (String.IsNullOrEmpty(mString) || String.IsNullOrEmpty(mNamespace)) { base.ParseXmlElement(reader); break; }

					// Type.GetType with a name that is not assembly-qualified only finds types in
					// the calling assembly or mscorlib.
					var mType = Type.GetType(mNamespace + "." + mString);
					if (mType == null) throw new Exception(String.Format("Не найден класс {0} в пространстве имен: {1}", mString, mNamespace));
					if (!typeof(IAnalogData).IsAssignableFrom(mType)) throw new Exception(String.Format("Класс {0} не унаследован от: {1}", mType.Name, "IAnalogData"));
					if (m_pMagnitudeData == null) { var nValue = (IAnalogData)Activator.CreateInstance(mType, this); m_pMagnitudeData = nValue; }
					if (m_pMagnitudeData is IXmlSerializable) ((IXmlSerializable)m_pMagnitudeData).ReadXml(reader);
					break;

				case "Phase":
					if (reader.IsEmptyElement) { reader.Read(); break; }
					
					// Same steps as Magnitude, applied to the phase data object.
					var pString = reader.GetAttribute("Name");
					var pNamespace = ChildNode.GetNameSpace(reader.GetAttribute("Namespace"));
					if (String.IsNullOrEmpty(pString) || String.IsNullOrEmpty(pNamespace)) { base.ParseXmlElement(reader); break; }

					var pType = Type.GetType(pNamespace + "." + pString);
					if (pType == null) throw new Exception(String.Format("Не найден класс {0} в пространстве имен: {1}", pString, pNamespace));
					if (!typeof(IAnalogData).IsAssignableFrom(pType)) throw new Exception(String.Format("Класс {0} не унаследован от: {1}", pType.Name, "IAnalogData"));
					if (m_pPhaseData == null) { var nValue = (IAnalogData)Activator.CreateInstance(pType, this); m_pPhaseData = nValue; }
					if (m_pPhaseData is IXmlSerializable) ((IXmlSerializable)m_pPhaseData).ReadXml(reader);
					break;

				case "Freq":
					if (reader.IsEmptyElement) { reader.Read(); break; }
					
					// Same steps as Magnitude, applied to the frequency data object.
					var fString = reader.GetAttribute("Name");
					var fNamespace = ChildNode.GetNameSpace(reader.GetAttribute("Namespace"));
					if (String.IsNullOrEmpty(fString) || String.IsNullOrEmpty(fNamespace)) { base.ParseXmlElement(reader); break; }

					var fType = Type.GetType(fNamespace + "." + fString);
					if (fType == null) throw new Exception(String.Format("Не найден класс {0} в пространстве имен: {1}", fString, fNamespace));
					if (!typeof(IAnalogData).IsAssignableFrom(fType)) throw new Exception(String.Format("Класс {0} не унаследован от: {1}", fType.Name, "IAnalogData"));
					if (m_pFreqData == null) { var nValue = (IAnalogData)Activator.CreateInstance(fType, this); m_pFreqData = nValue; }
					if (m_pFreqData is IXmlSerializable) ((IXmlSerializable)m_pFreqData).ReadXml(reader);
					break;

                case "SelectedRange":
                    if (reader.IsEmptyElement) { reader.Read(); break; }
					
					string sGuid = null;
                    // When the content cannot be read, the error is logged and the first range of
                    // the matching kind is chosen instead: a DC range for a DC channel, otherwise
                    // a non-DC range; the field is set directly, so limits are not recomputed.
                    try { sGuid = reader.ReadElementContentAsString(); }
                    catch (Exception ex) 
                    { Logging.LogWriteException(ex); 
                        if (RangeList != null)
                        {
                            if (ChanelType == AnalogChanelIDEnum.DC)
                            {
                                var pRangeDC = RangeList.Where((x) => x.IsDC);
                                if (pRangeDC.Count() > 0)
                                { m_pSelectedRande = pRangeDC.First(); RaisePropertyChanged("SelectedRange"); }
                            }
                            else
                            {
                                var pRangeAC = RangeList.Where((x) => !x.IsDC);
                                if (pRangeAC.Count() > 0)
                                { m_pSelectedRande = pRangeAC.First(); RaisePropertyChanged("SelectedRange"); }
                            }
                        }
						break;
                    }
                    // An empty GUID or a missing list keeps the current selection; Guid.Parse
                    // below throws on a malformed value.
                    if (String.IsNullOrEmpty(sGuid) || RangeList == null) break;
                    Guid guid = Guid.Parse(sGuid);
                    if (m_pSelectedRande != null) if (m_pSelectedRande.GUID.Equals(guid)) break;
                    var pAnalogRange = RangeList.Where(p => p.GUID.Equals(guid));
                    // Exactly one match is selected; no match or several matches clear the
                    // selection to null and notify.
                    if (pAnalogRange.Count() == 1)
                    {
                        if (m_pSelectedRande == null || m_pSelectedRande.GUID != pAnalogRange.First().GUID)
                        {
                            m_pSelectedRande = pAnalogRange.First(); RaisePropertyChanged("SelectedRange");
                        }
                    }
                    else { m_pSelectedRande = null; RaisePropertyChanged("SelectedRange"); }
                    break;
				#endregion
				default:
					base.ParseXmlElement(reader);
					break;
			}
		}

        /// <summary>
        /// Читает xml-файл из которого можно за раз вытянуть все данные!
        /// </summary>
        /// <param name="reader">Xml-reader</param>
        public override void ReadXml(XmlReader reader)
        {
            // The flag is read by OnCollectionChanged so that children added during loading skip
            // type propagation, limit recalculation and event wiring.
            _loadXML = true;
            base.ReadXml(reader);
            _loadXML = false;
        } bool _loadXML;
		#endregion

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The base handler runs first; while loading, everything below is skipped, including
            // the PropertyChanged subscriptions on children.
            base.OnCollectionChanged(e);
			if (_loadXML) return;

            switch (e.Action)
            {
                // When the group merges its children (Union not None), added children take the
                // group's ChanelType and removed ones return to their own default type; Union here
                // is the computed getter, so it depends on the current child count.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (AnalogInfo i in e.NewItems)
                        if (i != null)
                            if (Union != AnalogDataUnionEnum.None)
                                i.ChanelType = ChanelType;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (AnalogInfo i in e.OldItems)
                        if (i != null)
                            if (Union != AnalogDataUnionEnum.None)
                                i.ChanelType = i.ChanelTypeDefault;
                    break;
            }
            // Union is announced on every collection change because its getter depends on Count
            // and the children's types.
            RaisePropertyChanged("Union");

            // Group limits are rebuilt from the current children after each change.
            ChangeMinMax();

            if (e.NewItems != null)
                foreach (AnalogInfo i in e.NewItems)
                    if (i != null) i.PropertyChanged += Item_PropertyChanged;
            if (e.OldItems != null)
                foreach (AnalogInfo i in e.OldItems)
                    if (i != null) i.PropertyChanged -= Item_PropertyChanged;
            // On Reset the handler is removed before it is added, so every remaining child holds
            // exactly one subscription from this method.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                foreach (AnalogInfo i in this)
                {
                    if (i != null)
                    {
                        i.PropertyChanged -= Item_PropertyChanged;
                        i.PropertyChanged += Item_PropertyChanged;
                    }
                }
        }

        /// <summary>
        /// Only a child's SelectedRange change is re-raised, under the same name, as a change on
        /// this group.
        /// </summary>
        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedRange": RaisePropertyChanged(e.PropertyName); break;
            }
        }

        /// <summary>
        /// Output starts with the runtime type name, e.g. "AnalogInfo Name='X' IsEnabled='True'
        /// ChanelType=… Source=… Parent=…", with an empty Parent for a root node.
        /// </summary>
        public string ToString()
        {
            return 
                String.Format("{5} Name='{0}' IsEnabled='{3}' ChanelType='{1}' Source='{2}' Parent='{4}'",
				Name, ChanelType, SourceType, IsEnabled
                , Parent == null ? null : Parent.Name, GetType().Name);
        }

        /// <summary>
        /// Runs only for virtual channels. With no children all six limits become 0; otherwise NaN
        /// seeds are replaced by the first child. Summ adds magnitude limits while Parallel narrows
        /// them to the smallest max and largest min; phase and frequency are narrowed in both
        /// modes. Example: child magnitude max 10 and 20 give Summ 30, Parallel 10; other union
        /// modes leave NaN.
        /// </summary>
        public void ChangeMinMax()
        {
            if (this is IVirtualAnalogInfo)
            {
                double Max = Count == 0 ? 0 : double.NaN;
                double Min = Count == 0 ? 0 : double.NaN;
                double PMax = Count == 0 ? 0 : double.NaN;
                double PMin = Count == 0 ? 0 : double.NaN;
                double FMax = Count == 0 ? 0 : double.NaN;
                double FMin = Count == 0 ? 0 : double.NaN;
                switch (Union)
                {
                    case AnalogDataUnionEnum.Summ:
                        foreach (IAnalogInfo i in this)
                        {
                            if (double.IsNaN(Max)) Max = i.Magnitude.Max;
                            else Max += i.Magnitude.Max;
                            if (double.IsNaN(Min)) Min = i.Magnitude.Min;
                            else Min += i.Magnitude.Min;
                            if (double.IsNaN(PMax)) PMax = i.Phase.Max;
                            else if (PMax > i.Phase.Max) PMax = i.Phase.Max;
                            if (double.IsNaN(PMin)) PMin = i.Phase.Min;
                            else if (PMin < i.Phase.Min) PMin = i.Phase.Min;
                            if (double.IsNaN(FMax)) FMax = i.Freq.Max;
                            else if (FMax > i.Freq.Max) FMax = i.Freq.Max;
                            if (double.IsNaN(FMin)) FMin = i.Freq.Min;
                            else if (FMin < i.Freq.Min) FMin = i.Freq.Min;
                        }
                        break;
                    case AnalogDataUnionEnum.Parallel:
                        foreach (IAnalogInfo i in this)
                        {
                            if (double.IsNaN(Max)) Max = i.Magnitude.Max;
                            else if (Max > i.Magnitude.Max) Max = i.Magnitude.Max;
                            if (double.IsNaN(Min)) Min = i.Magnitude.Min;
                            else if (Min < i.Magnitude.Min) Min = i.Magnitude.Min;
                            if (double.IsNaN(PMax)) PMax = i.Phase.Max;
                            else if (PMax > i.Phase.Max) PMax = i.Phase.Max;
                            if (double.IsNaN(PMin)) PMin = i.Phase.Min;
                            else if (PMin < i.Phase.Min) PMin = i.Phase.Min;
                            if (double.IsNaN(FMax)) FMax = i.Freq.Max;
                            else if (FMax > i.Freq.Max) FMax = i.Freq.Max;
                            if (double.IsNaN(FMin)) FMin = i.Freq.Min;
                            else if (FMin < i.Freq.Min) FMin = i.Freq.Min;
                        }
                        break;
                }
                // Hard limits are written first, then the second block copies them into Max and
                // Min; if a data object is not a VirtualAnalogData the cast throws and the
                // exception is logged rather than rethrown.
                try
                {
                    if (double.IsNaN(Max)) ((VirtualAnalogData)Magnitude).HardMax = Max;
                    else ((VirtualAnalogData)Magnitude).HardMax = Max;
                    if (double.IsNaN(Min)) ((VirtualAnalogData)Magnitude).HardMin = Min;
                    else ((VirtualAnalogData)Magnitude).HardMin = Min;
                    if (double.IsNaN(PMax)) ((VirtualAnalogData)Phase).HardMax = PMax;
                    else ((VirtualAnalogData)Phase).HardMax = PMax;
                    if (double.IsNaN(PMin)) ((VirtualAnalogData)Phase).HardMin = PMin;
                    else ((VirtualAnalogData)Phase).HardMin = PMin;
                    if (double.IsNaN(FMax)) ((VirtualAnalogData)Freq).HardMax = FMax;
                    else ((VirtualAnalogData)Freq).HardMax = FMax;
                    if (double.IsNaN(FMin)) ((VirtualAnalogData)Freq).HardMin = FMin;
                    else ((VirtualAnalogData)Freq).HardMin = FMin;
                }
                catch (Exception ex) { Logging.LogWriteException<AnalogInfo>(ex); }
                try
                {
                    ((VirtualAnalogData)Magnitude).Max = ((VirtualAnalogData)Magnitude).HardMax;
                    ((VirtualAnalogData)Magnitude).Min = ((VirtualAnalogData)Magnitude).HardMin;
                    ((VirtualAnalogData)Phase).Max = ((VirtualAnalogData)Phase).HardMax;
                    ((VirtualAnalogData)Phase).Min = ((VirtualAnalogData)Phase).HardMin;
                    ((VirtualAnalogData)Freq).Max = ((VirtualAnalogData)Freq).HardMax;
                    ((VirtualAnalogData)Freq).Min = ((VirtualAnalogData)Freq).HardMin;
                }
                catch (Exception ex) { Logging.LogWriteException<AnalogInfo>(ex); }
            }
        }

        #region >> Singaling Property Changed

        /// <summary>
        /// Value-change callbacks climb the Parent chain unchanged, passing along the originating
        /// channel, and stop at the first node whose parent is not an AnalogInfo; derived classes
        /// can override them to react on the way.
        /// </summary>
        internal virtual void MagnitudeValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.MagnitudeValueChanged(chanel);
        }

        internal virtual void PhaseValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.PhaseValueChanged(chanel);
        }

        internal virtual void FreqValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.FreqValueChanged(chanel);
        }

        internal virtual void MagnitudeCalculateValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.MagnitudeCalculateValueChanged(chanel);
        }

        internal virtual void PhaseCalculateValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.PhaseCalculateValueChanged(chanel);
        }

        internal virtual void FreqCalculateValueChanged(AnalogInfo chanel)
        {
            if (Parent is AnalogInfo)
                Parent.FreqCalculateValueChanged(chanel);
        }

        #endregion

        /// <summary>
        /// Keeps the selected range consistent with the channel kind: a selection outside RangeList
        /// is cleared (except for VirtualAnalogInputInfo), then a DC channel gets a DC range and
        /// any other type a non-DC one, searched from the end of the list. Example: ranges [AC1,
        /// AC2, DC1] with AC1 selected become DC1 for DC and AC2 when switched back.
        /// </summary>
        protected void ChangedChanelType()
        { // обновление текущего диапазона
            if (RangeList != null && !RangeList.Contains(SelectedRange) && !(this is VirtualAnalogInputInfo))
                SelectedRange = null;
            if (RangeList != null && RangeList.Count > 0)
                if (m_eChanelType == AnalogChanelIDEnum.DC)
                {
                    if (SelectedRange == null || !SelectedRange.IsDC)
                        for (int i = RangeList.Count - 1; i >= 0; i--)
                            if (RangeList[i].IsDC)
                            {
                                SelectedRange = RangeList[i];
                                break;
                            }
                }
                else if (SelectedRange == null || SelectedRange.IsDC)
                    for (int i = RangeList.Count - 1; i >= 0; i--)
                        if (!RangeList[i].IsDC)
                        {
                            SelectedRange = RangeList[i];
                            break;
                        }
        }
    }
}
