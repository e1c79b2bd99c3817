namespace RetBase.Sequencer
{
    /// <summary>
    /// Аналоговый канал: амплитуда, угол и частота
    /// </summary>
    public interface IAnalogChanel
    {
        double Amp { get; set; }

        double Angle { get; set; }

        double Freq { get; set; }

        int Phase { get; set; }

        bool IsEnabled { get; set; }

        int Index { get; set; }

        string Name { get; set; }

        string Identifier { get; set; }

        int Type { get; set; }
    }
}
