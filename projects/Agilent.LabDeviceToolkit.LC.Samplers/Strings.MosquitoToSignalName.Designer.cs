namespace Agilent.LabDeviceToolkit.LC.Samplers {
    internal partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Gripper wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeGripper {
            get {
                // The key string must match the resource name exactly, because the lookup is
                // case-sensitive by default. Renaming this property does not rename the resource.
                // resourceCulture is used as given; if it is null, ResourceManager falls back to
                // the current UI culture. If no culture in the fallback chain has the key,
                // GetString returns null rather than throwing, so callers may receive null.
                return ResourceManager.GetString("MosquitoMaintenanceChangeGripper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Ol&gt;&lt;Li&gt;Lösen Sie die drei Rändelschrauben A, indem Sie sie gegen den Uhrzeigersinn drehen, und entnehmen Sie den Gripper.&lt;/Li&gt;&lt;Li&gt;Lösen Sie die Filterkappe, indem Sie sie im Uhrzeigersinn drehen.&lt;/Li&gt;&lt;Li&gt;Tauchen Sie den Gripper in 10 % HNO&lt;sub&gt;3&lt;/sub&gt; und setzen Sie ihn mit der Ultraschallbehandlung erneut ein.&lt;/Li&gt;&lt;Li&gt;Ziehen Sie die Filterkappe mit einem maximalen Drehmoment von 90 N·cm fest.&lt;/Li&gt;&lt;Li&gt;Setzen Sie den Gripper wieder in das Instrument ein und ziehen Sie die drei Rändelschrauben A fe [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string MosquitoMaintenanceChangeGripperStep1 {
            get {
                // The resource text is HTML list markup (<Ol><Li>…). It must be shown in a control
                // that renders HTML, or the tags appear as literal text. The summary above is cut
                // short, but the full text is stored in the resource.
                return ResourceManager.GetString("MosquitoMaintenanceChangeGripperStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ersetzen Sie den Gripper durch einen neuen.
        /// </summary>
        internal static string MosquitoMaintenanceChangeGripperStep2 {
            get {
                // Each step text is a separate key. Callers that show the steps in sequence depend
                // on the numeric suffix, so renumbering the keys changes the displayed order.
                return ResourceManager.GetString("MosquitoMaintenanceChangeGripperStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verwenden Sie die richtige Nadel, das richtige Sitzmaterial und die richtige Schlaufe für Ihre Agilent 1260 und 1290 Infinity II Flexible-Cube-Solvent-Filterung. Entsprechende Informationen finden Sie im Handbuch.
        /// </summary>
        internal static string MosquitoMaintenanceChangeGripperStep3 {
            get {
                // This text is fetched on every access. ResourceManager caches the loaded resource
                // set, so repeated reads are cheap but still return whatever the current
                // resourceCulture resolves to.
                return ResourceManager.GetString("MosquitoMaintenanceChangeGripperStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadel wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedle {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadel und Sitz wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleAndSeat {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleAndSeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probenschlaufe und Nadelsitz wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleLoopAndSeat {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleLoopAndSeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie den Probenschutz. Informationen hierzu finden Sie im Benutzerhandbuch.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep01 {
            get {
                // The text matches MosquitoMaintenanceChangeSeatStep1, but it is stored under its
                // own key. Translators can therefore change one without changing the other.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fahren Sie in die Position, die Wartung benötigt. Informationen hierzu finden Sie im Benutzerhandbuch.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep02 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trennen Sie den Probenschutz, indem Sie den Probenschutz in Pfeilrichtung drücken und den Betätigungstaster A nach links schieben.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep03 {
            get {
                // The text matches MosquitoMaintenanceChangeSeatStep2. The two keys are looked up
                // independently.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ziehen Sie den Probenschutz nach rechts ab.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep04 {
            get {
                // The text matches MosquitoMaintenanceChangeSeatStep3.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösen Sie die Rändelschraube B entgegen dem Uhrzeigersinn und nehmen Sie den Sitzhalter ab.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep05 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösen Sie den Nadelsitz vorsichtig heraus, indem sie ihn mit einer Zange oder einem Sechskantschlüssel gegen den Uhrzeigersinn drehen. Seien Sie vorsichtig, um nichts zu beschädigen, sollten Sie eine Zange verwenden.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep06 {
            get {
                // The text matches MosquitoMaintenanceChangeSeatStep5. Keep both keys in step if
                // the wording must stay the same across both procedures.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trennen Sie die Kapillare ab, indem sie die Einstellschraube vorsichtig gegen den Uhrzeigersinn drehen.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep07 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inspizieren Sie die Kapillarenden mit einer Lupe 10x auf Schäden oder auf gebrochenen Edelstahl.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep08 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen Sie einen neuen Nadelsitz ein und ziehen Sie ihn mit der Zange oder dem Sechskantschlüssel mit 9 Nm fest. 
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep09 {
            get {
                // The resource text ends with a trailing space. Callers that concatenate or
                // compare this text see that space.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schließen Sie die Kapillare an und schrauben Sie sie im Uhrzeigersinn fest.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep10 {
            get {
                // Steps 01 to 12 form one sequence. A caller that builds the step names from a
                // counter must pad to two digits, as in "Step09" and "Step10", or the key will not
                // match.
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen Sie den Sitzhalter korrekt ein und ziehen Sie die Rändelschraube B fest.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep11 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schließen Sie den Probenschutz.
        /// </summary>
        internal static string MosquitoMaintenanceChangeNeedleStep12 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeNeedleStep12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kolben und Dichtung wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangePistonAndMeteringSeal {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangePistonAndMeteringSeal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Halten Sie die Rändelschraube fest und lösen Sie die Schlaufe durch Drehen gegen den Uhrzeigersinn. Ziehen Sie die Schlaufe aus der Spritze heraus und entsorgen Sie sie entsprechend den örtlichen Vorschriften. Hinweis: Berühren Sie die Dichtung nicht.
        /// </summary>
        internal static string MosquitoMaintenanceChangePistonAndMeteringSealStep1 {
            get {
                // The metering-seal procedure uses single-digit suffixes (Step1 to Step3), unlike
                // the two-digit needle steps. Code that builds these keys must use the matching
                // pattern for each procedure.
                return ResourceManager.GetString("MosquitoMaintenanceChangePistonAndMeteringSealStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finden Sie im Online-Katalog oder im Ersatzteilverzeichnis Ihres 1200 Infinity-Series-Flüssigchromatographiesystems die richtige Schlaufe heraus.
        /// </summary>
        internal static string MosquitoMaintenanceChangePistonAndMeteringSealStep2 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangePistonAndMeteringSealStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kippen Sie den Kolben und die Dichtung, um den Verschleiß auszugleichen, halten Sie die Rändelschraube fest und drehen Sie die Schlaufe wieder in die Spritze ein. Ziehen Sie sie mit dem Drehmoment von 0,9 Nm fest.
        /// </summary>
        internal static string MosquitoMaintenanceChangePistonAndMeteringSealStep3 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangePistonAndMeteringSealStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probenschlaufe wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSampleLoop {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSampleLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadelsitz wechseln.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeat {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie den Probenschutz. Informationen hierzu finden Sie im Benutzerhandbuch.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeatStep1 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeatStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trennen Sie den Probenschutz, indem Sie den Probenschutz in Pfeilrichtung drücken und den Betätigungstaster A nach links schieben.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeatStep2 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeatStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ziehen Sie den Probenschutz nach rechts ab.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeatStep3 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeatStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösen Sie die Rändelschraube B gegen den UhrzeigersinnFig. und entnehmen Sie den Sitzhalter.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeatStep4 {
            get {
                // The resource text contains "UhrzeigersinnFig." as stored. The accessor returns
                // the text unchanged.
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeatStep4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösen Sie den Nadelsitz vorsichtig heraus, indem sie ihn mit einer Zange oder einem Sechskantschlüssel gegen den Uhrzeigersinn drehen. Seien Sie vorsichtig, um nichts zu beschädigen, sollten Sie eine Zange verwenden.
        /// </summary>
        internal static string MosquitoMaintenanceChangeSeatStep5 {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceChangeSeatStep5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kapillaren auf Beschädigungen prüfen.
        /// </summary>
        internal static string MosquitoMaintenanceCheckCapillaries {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceCheckCapillaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bestätigen, dass sich die Sicherheitsklappe in Normalstellung befindet. Eine kurze Anzeige von E88 ist beim Einschalten des Geräts normal.
        /// </summary>
        internal static string MosquitoMaintenanceConfirmSafetyFlapInNormalPosition {
            get {
                // The on-screen message names the E88 display as expected during power-up. This
                // accessor only supplies the text; it does not check the flap position.
                return ResourceManager.GetString("MosquitoMaintenanceConfirmSafetyFlapInNormalPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bestätigen, dass sich die Sicherheitsklappe in Servicestellung befindet. Eine kurze Anzeige von E88 ist beim Einschalten des Geräts normal.
        /// </summary>
        internal static string MosquitoMaintenanceConfirmSafetyFlapInServicePosition {
            get {
                return ResourceManager.GetString("MosquitoMaintenanceConfirmSafetyFlapInServicePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prüfen Sie die Position der Probenschlaufe, um den Nadelsitz zu ersetzen. Jedes Gerät ist mit einer speziellen Sitzreihe ausgelegt, um die Anzahl erhältlicher Schlaufen zu verringern. Es kann notwendig sein, die Probenschlaufe zu tauschen.
        ///
        ///
        ///WENN DIE POSITION DER PROBENSCHLIEFE FALSCH IST, BRECHEN SIE DEN VORGANG SOFORT AB, UND ERSETZEN SIE DIE PROBENSCHLEIFE ENTSPRECHEND.
        ///
        ///
        ///Entfernen Sie den Probenschutz. Informationen hierzu finden Sie im Benutzerhandbuch.
        ///
        ///
        ///Schauen Sie durch die Klarsichtabdeckung am Gripper auf die Probenschlaufe auf der x-Achse.
        ///
        ///
        ///Wenn die [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string MosquitoMaintenancePositionsCheckLoopHint {
            get {
                // The text is multi-line, with blank lines between paragraphs. It must go to a
                // control that keeps line breaks, such as a multiline TextBox or a Label with
                // enough height. The summary is cut short; the full text is in the resource.
                return ResourceManager.GetString("MosquitoMaintenancePositionsCheckLoopHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vergewissern Sie sich, dass die richtigen Nadelsitze installiert sind. 1260: G2229-68708 1290: G5668-68737.
        /// </summary>
        internal static string MosquitoMaintenancePositionsCompareSeatPartNumbers {
            get {
                // Part numbers are embedded in the translated text itself. Any change to them has
                // to be made in every culture's resource file, not in code.
                return ResourceManager.GetString("MosquitoMaintenancePositionsCompareSeatPartNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warnung: Bei verbogener Nadel verletzungsgefahr! Nadel vorsichtig ersetzen.
        /// </summary>
        internal static string MosquitoMPosNeedleBentWarning {
            get {
                return ResourceManager.GetString("MosquitoMPosNeedleBentWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperatur-Trendwert. Siehe OpenLAB CDS ChemStation Edition-Online-Hilfe.
        /// </summary>
        internal static string MosquitoTorqueCoolerTurnedOff {
            get {
                return ResourceManager.GetString("MosquitoTorqueCoolerTurnedOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühltemperatur nach 2 min: {0} °C.
        /// </summary>
        internal static string MosquitoTorqueCurrentEnvTemp {
            get {
                // This is a composite format string with one placeholder, {0}. Use it with
                // string.Format and exactly one argument. Calling Format with no arguments throws
                // a FormatException. If the returned text is null, Format throws an
                // ArgumentNullException.
                return ResourceManager.GetString("MosquitoTorqueCurrentEnvTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühltemperatur nach die Vial-Position erreicht wird: {0} °C.
        /// </summary>
        internal static string MosquitoTorqueCurrentVialTemp {
            get {
                // Format template with one argument, {0}, for the temperature value. The °C unit
                // is part of the text, so the argument should be the number alone.
                return ResourceManager.GetString("MosquitoTorqueCurrentVialTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lieferschäden von OSC oder Fehler im Gehäuse oder in der Elektrik von OSC. Die Mosquito-Teststation erstellt zu diesem Zweck automatisch einen Bericht nach (C:\Windows\Temp\DL\Report.Log). Senden Sie diese Datei bitte an den Agilent-Kundendienst.
        /// </summary>
        internal static string MosquitoTorqueInternalError {
            get {
                // The stored text contains a file path with backslashes. Because it comes from
                // resources rather than a C# literal, no escaping applies.
                return ResourceManager.GetString("MosquitoTorqueInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empfohlene Kühltemperatur nach 2 min: {0} °C.
        /// </summary>
        internal static string MosquitoTorqueRecommendedEnvTemp {
            get {
                // Format template with one argument. It pairs with MosquitoTorqueCurrentEnvTemp,
                // which shows the measured value next to this recommended one.
                return ResourceManager.GetString("MosquitoTorqueRecommendedEnvTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empfohlene Kühltemperatur nach die Vial-Position erreicht wird: {0} °C.
        /// </summary>
        internal static string MosquitoTorqueRecommendedVialTemp {
            get {
                // Format template with one argument. It pairs with MosquitoTorqueCurrentVialTemp.
                return ResourceManager.GetString("MosquitoTorqueRecommendedVialTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starten des aktuellen Lösemittelnamens.
        /// </summary>
        internal static string MultiWashStartCondSolventName {
            get {
                return ResourceManager.GetString("MultiWashStartCondSolventName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start von Aktion.
        /// </summary>
        internal static string NamedValueActionResult {
            get {
                return ResourceManager.GetString("NamedValueActionResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log-Eintrag-Anf..
        /// </summary>
        internal static string NamedValueLogEntry {
            get {
                // The text ends in "Anf.." with two dots as stored. The accessor does not trim it.
                return ResourceManager.GetString("NamedValueLogEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadelanpassung.
        /// </summary>
        internal static string NeedleAdjustmentDialogTitle {
            get {
                return ResourceManager.GetString("NeedleAdjustmentDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Absenken der Nadel. Drücken Sie OK, um den Methodenlauf abzubrechen.\nSpülen Sie dann das Gerät und führen Sie die Reinigungsprozedur aus. Zweimaliges Absenken und Anheben der Nadel wird die Situation wahrscheinlich aufklären.\nFalls das Problem erneut auftritt, schalten Sie bitte das Gerät aus, unterbrechen Sie die Stromversorgung langsam und überprüfen Sie dann, ob die Spritze und die LEE-Wellenblock-Baugruppe in Ordnung sind. Schalten Sie anschließend das Gerät wieder ein.
        /// </summary>
        internal static string NeedleDownError {
            get {
                // The summary shows \n sequences. Whether these are real line breaks or literal
                // backslash-n depends on how the resource stores them, and this accessor passes
                // the text through unchanged.
                return ResourceManager.GetString("NeedleDownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Nadel ist verbogen.
        /// </summary>
        internal static string NeedleStateBent {
            get {
                return ResourceManager.GetString("NeedleStateBent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadel ist mittig.
        /// </summary>
        internal static string NeedleStateCentered {
            get {
                return ResourceManager.GetString("NeedleStateCentered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nadel annähernd mittig.
        /// </summary>
        internal static string NeedleStateNearlyCentered {
            get {
                return ResourceManager.GetString("NeedleStateNearlyCentered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Status der Nadel ist unbekannt.
        /// </summary>
        internal static string NeedleStateUnknown {
            get {
                return ResourceManager.GetString("NeedleStateUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Anheben der Nadel. Drücken Sie OK, um den Methodenlauf abzubrechen.\nSpülen Sie dann das Gerät und führen Sie die Reinigungsprozedur aus. Zweimaliges Absenken und Anheben der Nadel wird die Situation wahrscheinlich aufklären.\nFalls das Problem erneut auftritt, schalten Sie bitte das Gerät aus, unterbrechen Sie die Stromversorgung langsam und überprüfen Sie dann, ob die Spritze und die LEE-Wellenblock-Baugruppe in Ordnung sind. Schalten Sie anschließend das Gerät wieder ein.
        /// </summary>
        internal static string NeedleUpError {
            get {
                // Same wording pattern as NeedleDownError, but under its own key, so the two can
                // diverge per culture.
                return ResourceManager.GetString("NeedleUpError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nein.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kein Behälter ausgewählt.
        /// </summary>
        internal static string NoContainerSelected {
            get {
                return ResourceManager.GetString("NoContainerSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Hilfe verfügbar.
        /// </summary>
        internal static string NoHelpAvailable {
            get {
                return ResourceManager.GetString("NoHelpAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NO-OST.
        /// </summary>
        internal static string NorthEast {
            get {
                // A short direction label. Keep it brief, because such labels are typically placed
                // in narrow UI space.
                return ResourceManager.GetString("NorthEast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NW-WEST.
        /// </summary>
        internal static string NorthWest {
            get {
                return ResourceManager.GetString("NorthWest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nicht zutreffend.
        /// </summary>
        internal static string NotApplicable {
            get {
                return ResourceManager.GetString("NotApplicable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperierfach hat keinen Halter und Deckel.
        /// </summary>
        internal static string NoTrayAvailable {
            get {
                return ResourceManager.GetString("NoTrayAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noch nicht verfügbar.
        /// </summary>
        internal static string NotYetAvailable {
            get {
                return ResourceManager.GetString("NotYetAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Für diese Schnittstelle wurden keine Einheiten definiert.
        /// </summary>
        internal static string NoUnitsDefined {
            get {
                return ResourceManager.GetString("NoUnitsDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nummer.
        /// </summary>
        internal static string Number {
            get {
                return ResourceManager.GetString("Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximale Anzahl möglicher Gitter (N / A) überschritten. ODF-Datei kann nicht gelesen werden.
        /// </summary>
        internal static string ODFMaxNumberOfGridsExceeded {
            get {
                // The text includes "(N / A)" as literal text, not a format placeholder. It can be
                // passed to string.Format only if it contains no braces.
                return ResourceManager.GetString("ODFMaxNumberOfGridsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximale Anzahl möglicher Lokationen überschritten. ODF-Datei kann nicht gelesen werden.
        /// </summary>
        internal static string ODFMaxNumberOfLocationsExceeded {
            get {
                return ResourceManager.GetString("ODFMaxNumberOfLocationsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aus.
        /// </summary>
        internal static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die alten Einstellungen wurden wiederhergestellt.
        /// </summary>
        internal static string OldSettingsHaveBeenRestored {
            get {
                return ResourceManager.GetString("OldSettingsHaveBeenRestored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ändern des Operationsmodus.
        /// </summary>
        internal static string OperationModeButtonText {
            get {
                return ResourceManager.GetString("OperationModeButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geschlossener Pfad.
        /// </summary>
        internal static string PathClosed {
            get {
                return ResourceManager.GetString("PathClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pfad zum Lösemittel.
        /// </summary>
        internal static string PathToSolvent {
            get {
                return ResourceManager.GetString("PathToSolvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pfad in den Abfall.
        /// </summary>
        internal static string PathToWaste {
            get {
                return ResourceManager.GetString("PathToWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS_1 {
            get {
                // The resource key "PCVS-1" contains a hyphen, which a C# identifier cannot hold,
                // so the property is named PCVS_1. The key string must stay "PCVS-1" or the lookup
                // returns null.
                return ResourceManager.GetString("PCVS-1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS34217 {
            get {
                // The numeric suffix is part of the key. Every PCVS key currently has the same
                // text, but each one is looked up separately, so a culture may give them different
                // texts.
                return ResourceManager.GetString("PCVS34217", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS34307 {
            get {
                return ResourceManager.GetString("PCVS34307", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS34329 {
            get {
                return ResourceManager.GetString("PCVS34329", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS34330 {
            get {
                return ResourceManager.GetString("PCVS34330", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port compression velocity Q1.
        /// </summary>
        internal static string PCVS34331 {
            get {
                return ResourceManager.GetString("PCVS34331", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Durchgeführte Aufgaben.
        /// </summary>
        internal static string PerformedTasks {
            get {
                return ResourceManager.GetString("PerformedTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung ins Gleichgewicht läuft.
        /// </summary>
        internal static string PerformingReequilibration {
            get {
                return ResourceManager.GetString("PerformingReequilibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keiner.
        /// </summary>
        internal static string PlateTypeNone {
            get {
                return ResourceManager.GetString("PlateTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details für die aktuell aktivierte Platte.
        /// </summary>
        internal static string PlateTypeToolTip {
            get {
                return ResourceManager.GetString("PlateTypeToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitte entfernen Sie zunächst den FDS-Adapter.
        /// </summary>
        internal static string PleaseRemoveFDSAdapterFirst {
            get {
                return ResourceManager.GetString("PleaseRemoveFDSAdapterFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Arbeit.
        /// </summary>
        internal static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe.
        /// </summary>
        internal static string Pump {
            get {
                return ResourceManager.GetString("Pump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: Sum of total exceeded 100%.
        /// </summary>
        internal static string PumpCompositionErrorSumTotalExceeded {
            get {
                // The text is in English even in this German resource set. GetString returns
                // whatever the resolved culture file holds.
                return ResourceManager.GetString("PumpCompositionErrorSumTotalExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen der Lösemittelzusammensetzung.
        /// </summary>
        internal static string PumpSetSolventComposition {
            get {
                return ResourceManager.GetString("PumpSetSolventComposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen der Lösemittelkompressibilität.
        /// </summary>
        internal static string PumpSetSolventCompressibility {
            get {
                return ResourceManager.GetString("PumpSetSolventCompressibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpenstatus.
        /// </summary>
        internal static string PumpStatusLabel {
            get {
                return ResourceManager.GetString("PumpStatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warten, bis der Druck sinkt.
        /// </summary>
        internal static string PumpWaitPressureDecreased {
            get {
                return ResourceManager.GetString("PumpWaitPressureDecreased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal zu wechseln.
        /// </summary>
        internal static string PurgeChannel {
            get {
                // The per-channel keys follow the pattern "PurgeChannel_" plus a channel suffix,
                // as listed below. A caller that builds the key from a channel name must produce
                // one of these suffixes exactly; any other suffix yields null.
                return ResourceManager.GetString("PurgeChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal A zu wechseln.
        /// </summary>
        internal static string PurgeChannel_A {
            get {
                // The key suffix and the channel letter in the returned text are each defined by
                // the resource. The text is not derived from the suffix.
                return ResourceManager.GetString("PurgeChannel_A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal A 1 zu wechseln.
        /// </summary>
        internal static string PurgeChannel_A1 {
            get {
                return ResourceManager.GetString("PurgeChannel_A1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal A 2 zu wechseln.
        /// </summary>
        internal static string PurgeChannel_A2 {
            get {
                return ResourceManager.GetString("PurgeChannel_A2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN, um Kanal C zu wechseln.
        /// </summary>
        internal static string PurgeChannel_B {
            get {
                // The channel named in this text comes from the resource file, not from the key
                // name. Read the resource to see what is displayed.
                return ResourceManager.GetString("PurgeChannel_B", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN, um zu Kanal 1 zu wechseln.
        /// </summary>
        internal static string PurgeChannel_B1 {
            get {
                return ResourceManager.GetString("PurgeChannel_B1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN, um zu Kanal 2 zu wechseln.
        /// </summary>
        internal static string PurgeChannel_B2 {
            get {
                return ResourceManager.GetString("PurgeChannel_B2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal B zu wechseln.
        /// </summary>
        internal static string PurgeChannel_C {
            get {
                // As with PurgeChannel_B, the displayed channel is whatever the resource holds for
                // this key.
                return ResourceManager.GetString("PurgeChannel_C", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drücken Sie FILL/SPÜLEN um Kanal D zu wechseln.
        /// </summary>
        internal static string PurgeChannel_D {
            get {
                return ResourceManager.GetString("PurgeChannel_D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Spülen ist fehlgeschlagen.
        /// </summary>
        internal static string PurgingFailed {
            get {
                return ResourceManager.GetString("PurgingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Spülen ist fehlgeschlagen. Wollen Sie fortfahren?.
        /// </summary>
        internal static string PurgingFailedQuestionContinue {
            get {
                return ResourceManager.GetString("PurgingFailedQuestionContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Spülen ist fehlgeschlagen. Meldung: {0}. Wollen Sie fortfahren?.
        /// </summary>
        internal static string PurgingFailedWithMessageQuestionContinue {
            get {
                // Format template with one argument, the failure message inserted at {0}. A
                // message that contains braces is safe as an argument; only the template's own
                // braces are parsed.
                return ResourceManager.GetString("PurgingFailedWithMessageQuestionContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe wird gespült.
        /// </summary>
        internal static string PurgingPump {
            get {
                return ResourceManager.GetString("PurgingPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lade von Flaschentag.
        /// </summary>
        internal static string ReadFromTag {
            get {
                return ResourceManager.GetString("ReadFromTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückseite.
        /// </summary>
        internal static string Rear {
            get {
                return ResourceManager.GetString("Rear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die empfohlenen Werten liegen zwischen {0} ~ {1}.
        /// </summary>
        internal static string RecommendedValueRange {
            get {
                // Format template with two arguments, {0} and {1}, for the lower and upper bounds.
                // Supplying only one argument throws a FormatException.
                return ResourceManager.GetString("RecommendedValueRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wiederherstellen des Gleichgewichts fehlgeschlagen.
        /// </summary>
        internal static string ReequilibrationFailed {
            get {
                return ResourceManager.GetString("ReequilibrationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wiederherstellen des Gleichgewichts fehlgeschlagen. Fortfahren?.
        /// </summary>
        internal static string ReequilibrationFailedQuestionContinue {
            get {
                return ResourceManager.GetString("ReequilibrationFailedQuestionContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Wiederherstellen des Gleichgewichts. Nachricht: {0}. Fortfahren?.
        /// </summary>
        internal static string ReequilibrationFailedWithMessageQuestionContinue {
            get {
                // Format template with one argument, the failure message. It is the
                // message-bearing variant of ReequilibrationFailedQuestionContinue.
                return ResourceManager.GetString("ReequilibrationFailedWithMessageQuestionContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abzüglich Referenzvial.
        /// </summary>
        internal static string ReferenceVialMenuItem {
            get {
                return ResourceManager.GetString("ReferenceVialMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie den vorhandenen Tray.
        /// </summary>
        internal static string RemoveAnyTray {
            get {
                return ResourceManager.GetString("RemoveAnyTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie vorhandenen Trayvom Gerät.
        /// </summary>
        internal static string RemoveAnyTrayFromDevice {
            get {
                return ResourceManager.GetString("RemoveAnyTrayFromDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie den gegebenenfalls vorhandenen FDS-Adapter.
        /// </summary>
        internal static string RemoveFDSAdapterIfAny {
            get {
                return ResourceManager.GetString("RemoveFDSAdapterIfAny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie den Tubes-Tray.
        /// </summary>
        internal static string RemoveTubesTray {
            get {
                return ResourceManager.GetString("RemoveTubesTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sekunden.
        /// </summary>
        internal static string ResultValueSeconds {
            get {
                return ResourceManager.GetString("ResultValueSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drehposition.
        /// </summary>
        internal static string RotaryPosition {
            get {
                return ResourceManager.GetString("RotaryPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler während der Initialisierung des Probengebers - Antriebsmotoren, Kolben der LEE oder interne Spülventile festgefahren.
        /// </summary>
        internal static string SampleHandlerTestDeadlockDuringInitialization {
            get {
                return ResourceManager.GetString("SampleHandlerTestDeadlockDuringInitialization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wähle das richtige Laufwerk aus. Laufwerk {0} ist nicht möglich.
        /// </summary>
        internal static string SampleHandlerTestDriveFormat {
            get {
                // Format template with one argument, the drive name shown as not possible.
                return ResourceManager.GetString("SampleHandlerTestDriveFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entfernen Sie die Nadel.
        ///
        ///Lösen Sie mit einem 4- und 8-mm-Sechskantschlüssel die folgenden Schrauben: M3
        ///
        ///- Halten Sie die Nadel nahe der flachen Spitze, um sie daran zu hindern, aus dem
        ///Block zu rutschen. Drehen Sie die M3 Servicestiftschraube ganz heraus.
        ///
        ///- Halten Sie die Nadel erneut nahe der flachen Spitze, um sie zu hindern,
        ///aus dem Block zu rutschen. Schrauben Sie die kleine M3-Sicherungsschraube heraus.
        ///
        ///- [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string SampleHandlerTestErrorRemoveNeedle {
            get {
                // The text is multi-line and long; the summary is cut short. It needs a multiline
                // display that keeps line breaks.
                return ResourceManager.GetString("SampleHandlerTestErrorRemoveNeedle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hauptantriebsmotor.
        /// </summary>
        internal static string SampleHandlerTestMotor0 {
            get {
                // Motor0 to Motor3 are separate keys. A caller that builds the key from a motor
                // index only gets a text for 0 to 3; any other index yields null.
                return ResourceManager.GetString("SampleHandlerTestMotor0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antriebsmotor für die Zufuhr von Lösemittelmantelwasser.
        /// </summary>
        internal static string SampleHandlerTestMotor1 {
            get {
                return ResourceManager.GetString("SampleHandlerTestMotor1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antriebsmotor des internen Nadelspülens.
        /// </summary>
        internal static string SampleHandlerTestMotor2 {
            get {
                return ResourceManager.GetString("SampleHandlerTestMotor2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nicht-vorhandener Drehantriebsmotor.
        /// </summary>
        internal static string SampleHandlerTestMotor3 {
            get {
                return ResourceManager.GetString("SampleHandlerTestMotor3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probengeber-Bezeichner not set. Taste erneut drücken, um Probengeber auszuwählen.
        /// </summary>
        internal static string SamplerIdentifierNotSet {
            get {
                // The German text contains the English words "not set" as stored in the resource.
                return ResourceManager.GetString("SamplerIdentifierNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einstellungen für analytischen Durchflussbetrieb.
        /// </summary>
        internal static string SamplerOperationModeAnalytical {
            get {
                return ResourceManager.GetString("SamplerOperationModeAnalytical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einstellungen für präparativen Durchflussbetrieb.
        /// </summary>
        internal static string SamplerOperationModePreparative {
            get {
                return ResourceManager.GetString("SamplerOperationModePreparative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probengeber-Status.
        /// </summary>
        internal static string SamplerStatusLabel {
            get {
                return ResourceManager.GetString("SamplerStatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS_1 {
            get {
                // The key "SAVS-1" contains a hyphen, so the property is SAVS_1. The key string
                // must keep the hyphen.
                return ResourceManager.GetString("SAVS-1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS34217 {
            get {
                // The SAVS keys share one text but are looked up individually by suffix, like the
                // PCVS group.
                return ResourceManager.GetString("SAVS34217", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS34307 {
            get {
                return ResourceManager.GetString("SAVS34307", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS34329 {
            get {
                return ResourceManager.GetString("SAVS34329", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS34330 {
            get {
                return ResourceManager.GetString("SAVS34330", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port aspiration compression velocity Q.
        /// </summary>
        internal static string SAVS34331 {
            get {
                return ResourceManager.GetString("SAVS34331", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DLC-Pumpe nicht unterstützt.
        /// </summary>
        internal static string SBError2DLCPumpNotSupported {
            get {
                return ResourceManager.GetString("SBError2DLCPumpNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Ul&gt;&lt;Li&gt;Kühltemperatur ist innerhalb des Proben-Setup-Temperaturbereichs (entfernen des Proben-Setup-Wärmers aus dem Abfall- und Spülweg des Probengebers)&lt;/Li&gt;&lt;/Ul&gt;&lt;strong&gt;WENN SIE EIN AUSWURFFACH IN DER VORSCHRIFT EINGERICHTET HABEN, STELLEN SIE SICHER, DASS IM AUSWURFFACH KEINE FLÜSSIGKEITEN VORHANDEN SIND.&lt;/strong&gt;
        /// </summary>
        internal static string SBInstructionBackToNormal2 {
            get {
                // The resource holds HTML (<Ul>, <Li>, <strong>), so it must be shown in an
                // HTML-capable control.
                return ResourceManager.GetString("SBInstructionBackToNormal2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zurück zum normalen Betrieb.
        /// </summary>
        internal static string SBInstructionBackToNormalHeader {
            get {
                return ResourceManager.GetString("SBInstructionBackToNormalHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;ol&gt;
        ///	&lt;Li&gt;Legen Sie einen scharfkantigen Tipp auf die Spitze einer 1-ml-Fritte.
        ///	&lt;Li&gt;Klopfen Sie mit einem nichtmetallischen Objekt auf die scharfkantIge Spitze, bis sich die Spitze vollständig in der Fritte befindet.
        ///	&lt;Li&gt;Führen Sie zwei Starts mit dem AS-Kanal A1 und dem AS-Kanal A2 aus.
        ///	&lt;Li&gt;
        ///		&gt;Entfernen Sie die Fritte aus dem Rückspülsitz.&lt;/li&gt;
        ///	&lt;Li&gt;
        ///		Suchen Sie in der Online-Hilfe nach &lt;strong&gt;Schließen des Agilent 1260 Infinity II-Flüssigchromatographiesystems.&lt;/strong&gt;
        /// [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string SBInstructionPrepareBackflush {
            get {
                // HTML list markup spread over several lines with tabs. Whitespace inside it is
                // insignificant only if the text is rendered as HTML. The summary is cut short.
                return ResourceManager.GetString("SBInstructionPrepareBackflush", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösungsmittelrückführung - wenn AUF ist.
        /// </summary>
        internal static string SBInstructionPrepareBackflushHeader {
            get {
                return ResourceManager.GetString("SBInstructionPrepareBackflushHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;strong&gt;FEHLERWARNUNG: Drücken Sie nicht die Po-Taste zum Anhalten des Pumpen- und Spülens.&lt;/strong&gt;
        /// </summary>
        internal static string SBInstructionReequilibration {
            get {
                // HTML text with a <strong> element. Shown as plain text, the tags would be
                // visible.
                return ResourceManager.GetString("SBInstructionReequilibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Neubewertung.
        /// </summary>
        internal static string SBInstructionReequilibrationHeader {
            get {
                return ResourceManager.GetString("SBInstructionReequilibrationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meldung an den Benutzer, wenn der Anwender die SITZRÜCKSPÜLUNG 
        ///	einrichten muss. Wir haben mehrere Fälle.
        ///			1. Einrichtung der Abfallflasche
        ///		2. Untere Unterstützung einrichten
        ///		3. Falsche Smart-Card, die von OpenLab verwendet wird, erkennen.
        ///		Bitte stellen Sie sicher, dass sich der Probenwärmer vom Probengeberabfall unterscheidet
        ///		und spült den Pfad, bevor Sie die AUF-Taste 
        ///		zum Starten der SITZRÜCKSPÜLUNG drücken.
        /// </summary>
        internal static string SBSafetyWarning {
            get {
                // Multi-line text with tab indentation. A plain-text display keeps the tabs and
                // line breaks exactly as stored.
                return ResourceManager.GetString("SBSafetyWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zurück zum normalen Betrieb.
        /// </summary>
        internal static string SBStepNameReturnToNormalOperation {
            get {
                // Same text as SBInstructionBackToNormalHeader, held under a separate key.
                return ResourceManager.GetString("SBStepNameReturnToNormalOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Siehe Anweisungen zur Vorbereitung des Systems zur Rückspülung in der grafischen Rückspülanweisung.
        /// </summary>
        internal static string SeatBackflushInstructionErrorHint {
            get {
                return ResourceManager.GetString("SeatBackflushInstructionErrorHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wählen Sie eine Pumpe für die Rückspülung des Sitzes aus.
        /// </summary>
        internal static string SeatBackflushNoPumpSelectedErrorHint {
            get {
                return ResourceManager.GetString("SeatBackflushNoPumpSelectedErrorHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sitz-Flushback vom Benutzer abgebrochen. ME1938A scheinbar in Warnung oder im Fehlerzustand.
        /// </summary>
        internal static string SeatFlushbackAbortedByUser {
            get {
                // Shown when the user cancels the seat flushback. The device identifier is part of
                // the translated text, not supplied by the caller.
                return ResourceManager.GetString("SeatFlushbackAbortedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückspülen des Sitzes.
        /// </summary>
        internal static string SeatFlushbackBackflush {
            get {
                return ResourceManager.GetString("SeatFlushbackBackflush", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Möchten Sie die Rückspülung abbrechen und im normalen Betrieb fortfahren?.
        /// </summary>
        internal static string SeatFlushbackDoAbortQuestion {
            get {
                return ResourceManager.GetString("SeatFlushbackDoAbortQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bewegen Sie die Nadel zum PSM-Abfallweg.
        /// </summary>
        internal static string SeatFlushbackMoveNeedleToWaste {
            get {
                return ResourceManager.GetString("SeatFlushbackMoveNeedleToWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vorbereitung der Sitzrückspülung.
        /// </summary>
        internal static string SeatFlushbackPreparation {
            get {
                return ResourceManager.GetString("SeatFlushbackPreparation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückspülung des Sitzes (Fill-Taste gedrückt).
        /// </summary>
        internal static string SeatFlushbackPurge {
            get {
                return ResourceManager.GetString("SeatFlushbackPurge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sitzabfall.
        /// </summary>
        internal static string SeatWaste {
            get {
                return ResourceManager.GetString("SeatWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Senden.
        /// </summary>
        internal static string SendButtonText {
            get {
                return ResourceManager.GetString("SendButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Setzen der Backflush-Dauer.
        /// </summary>
        internal static string SettingsBackflushDuration {
            get {
                return ResourceManager.GetString("SettingsBackflushDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Setzen des Backflush-Durchflusses.
        /// </summary>
        internal static string SettingsBackflushFlow {
            get {
                return ResourceManager.GetString("SettingsBackflushFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Setzen der Zusammensetzung für alle Kanäle.
        /// </summary>
        internal static string SettingsCompositionPerChannel {
            get {
                return ResourceManager.GetString("SettingsCompositionPerChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Setzen der Zusammensetzung für Einzelauswahlventil.
        /// </summary>
        internal static string SettingsCompositionSSV {
            get {
                return ResourceManager.GetString("SettingsCompositionSSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Setzen der Kompressibilität..
        /// </summary>
        internal static string SettingsCompressibility {
            get {
                // The text ends in ".." as stored.
                return ResourceManager.GetString("SettingsCompressibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe: Spülkonfiguration festlegen (Sammellösemittelwechsel).
        /// </summary>
        internal static string SettingsPurgeConfigPerChannel {
            get {
                return ResourceManager.GetString("SettingsPurgeConfigPerChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einstellung.
        /// </summary>
        internal static string SettingsTableColumnName {
            get {
                return ResourceManager.GetString("SettingsTableColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wert.
        /// </summary>
        internal static string SettingsTableColumnValue {
            get {
                return ResourceManager.GetString("SettingsTableColumnValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string SettingsTableName {
            get {
                return ResourceManager.GetString("SettingsTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dauer.
        /// </summary>
        internal static string SettingsTitleBackflushDuration {
            get {
                return ResourceManager.GetString("SettingsTitleBackflushDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Durchfluss.
        /// </summary>
        internal static string SettingsTitleBackflushFlow {
            get {
                return ResourceManager.GetString("SettingsTitleBackflushFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zusammensetzung.
        /// </summary>
        internal static string SettingsTitleComposition {
            get {
                return ResourceManager.GetString("SettingsTitleComposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kompressibilität.
        /// </summary>
        internal static string SettingsTitleCompressibility {
            get {
                return ResourceManager.GetString("SettingsTitleCompressibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spülschritt enthalten.
        /// </summary>
        internal static string SettingsTitleIncludePurgeStep {
            get {
                return ResourceManager.GetString("SettingsTitleIncludePurgeStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung ins Gleichgewicht-Schritt enthalten.
        /// </summary>
        internal static string SettingsTitleIncludeReequilibrationStep {
            get {
                return ResourceManager.GetString("SettingsTitleIncludeReequilibrationStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumpe.
        /// </summary>
        internal static string SettingsTitlePump {
            get {
                return ResourceManager.GetString("SettingsTitlePump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spülkonfiguration.
        /// </summary>
        internal static string SettingsTitlePurgeConfig {
            get {
                return ResourceManager.GetString("SettingsTitlePurgeConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung Ins Gleichgewicht Dauer.
        /// </summary>
        internal static string SettingsTitleReeequilibrationDuration {
            get {
                // "Reeequilibration" (three e's) is part of both the key and the property name.
                // Changing either spelling alone breaks the lookup or the callers.
                return ResourceManager.GetString("SettingsTitleReeequilibrationDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung Ins Gleichgewicht Durchfluss.
        /// </summary>
        internal static string SettingsTitleReeequilibrationFlow {
            get {
                // Uses the same three-e spelling as SettingsTitleReeequilibrationDuration, which
                // must be kept for the key to resolve.
                return ResourceManager.GetString("SettingsTitleReeequilibrationFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung im Gleichgewicht enthalten Reinigungsschritt.
        /// </summary>
        internal static string SettingsTitleReeequilibrationIncludePurgeStep {
            get {
                return ResourceManager.GetString("SettingsTitleReeequilibrationIncludePurgeStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung im Gleichgewicht 
        ///Beim Ausführen einer Sequenz, die Lösungsmittel- oder Kolbenhubaktualisierungen auf Pumpe setzt, erfolgte vor dem Start von Run. Dies stoppt die Spülfunktion, die vom letzten Run abgelaufen ist. Benutzer müssen den ersten Lauf durchführen und mindestens 10 Minuten warten, um eine vollständige Rückführung ins Gleichgewicht zur Pumpe zu ermöglichen, um die Reparaturkosten zu minimieren. Die empfohlene Rückführung im Gleichgewicht ist wie folgt:
        ///- Berechnen Sie den Gesamtdurchfluss aus 1260 Quat-Pumpe, 1100, 1290 (UHPLC) -Pumpe oder 1200 Capillary-Pumpe
        ///
        ///      Gesamtdurchfluss = Pumpendurchfluss - Makeup-Flow (für 1260 binäre Pumpe und 1100/1200 binären Pumpen)
        ///- Gleichgewicht = Gesamtvolumen der Flussweg
        ///
        ///      zB. Default-Gesamtvolumen der Flussweg für 1260-Quat-Pumpen: 1260 Quat-Pumpe (380 μL) +100/1200 Binär-Pumpen (100 μL) = 480 μL
        ///
        ///- Bevor das Programm das erste Mal ausgeführt wird, berechnen Sie die Flussrate oder die Minutenzeit für die Rückführung ins Gleichgewicht von 20 Sitzvolumen
        ///
        ///  Rückführung ins Gleichgewichtszeit in Sekunden = Flussrate in Sekunden * Flussweg * 20
        ///
        ///  zB. 
        ///  Flussrate in Sekunden = 0,3 ml/min = 0,3 /60 s = 0,005 ml/s
        ///  Flussweg = 0,480 ml
        ///  Rückführung ins Gleichgewichtszeit in Sekunden = 0,005 * 0,480 * 20 = 48 Sekunden.
        /// </summary>
        internal static string SettingsTitleReeequilibrationNotes {
            get {
                // Long multi-line notes text containing a worked calculation. The numbers are
                // fixed inside the translated text and are not computed from settings by this
                // accessor.
                return ResourceManager.GetString("SettingsTitleReeequilibrationNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung ins Spülschritt Konfiguration enthalten.
        /// </summary>
        internal static string SettingsTitleReeequilibrationPurgeConfig {
            get {
                // Three-e spelling again. The "Reequilibration" keys below use two e's, so each
                // key has to be copied exactly as written.
                return ResourceManager.GetString("SettingsTitleReeequilibrationPurgeConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung Ins Gleichgewicht Zusammensetzung.
        /// </summary>
        internal static string SettingsTitleReequilibrationComposition {
            get {
                // Two-e spelling. Unlike the "Reeequilibration" keys above, this key and those
                // that follow use "Reequilibration".
                return ResourceManager.GetString("SettingsTitleReequilibrationComposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung Ins Gleichgewicht Kompressibilität.
        /// </summary>
        internal static string SettingsTitleReequilibrationCompressibility {
            get {
                return ResourceManager.GetString("SettingsTitleReequilibrationCompressibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rückführung ins Gleichgewicht.
        /// </summary>
        internal static string SettingsTitleReequilibrationPump {
            get {
                return ResourceManager.GetString("SettingsTitleReequilibrationPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kompressorstrom.
        /// </summary>
        internal static string SignalName_CompressorCurrent {
            get {
                return ResourceManager.GetString("SignalName_CompressorCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kondensatortemperatur [{0}].
        /// </summary>
        internal static string SignalName_CondenserTempWithUnit {
            get {
                // Format template with one argument, the unit, placed inside the brackets, for
                // example "[°C]".
                return ResourceManager.GetString("SignalName_CondenserTempWithUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühler Luftsensor 1.
        /// </summary>
        internal static string SignalName_CoolerAirSensor {
            get {
                return ResourceManager.GetString("SignalName_CoolerAirSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühler Kondensatorlüfter Drehzahlmesser 1.
        /// </summary>
        internal static string SignalName_CoolerTachoCondenserFan {
            get {
                return ResourceManager.GetString("SignalName_CoolerTachoCondenserFan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühler Kondensatorlüfter Drehzahlmesser 2.
        /// </summary>
        internal static string SignalName_CoolerTachoCondenserFan1 {
            get {
                // The suffix "1" on this key shows the text numbered 2. A caller mapping fan index
                // to key must use the name without a suffix for the first fan and "1" for the
                // second.
                return ResourceManager.GetString("SignalName_CoolerTachoCondenserFan1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühler Verdampferlüfter Drehzahlmesser 1.
        /// </summary>
        internal static string SignalName_CoolerTachoEvaporatorFan {
            get {
                return ResourceManager.GetString("SignalName_CoolerTachoEvaporatorFan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kühler Verdampferlüfter Drehzahlmesser 2.
        /// </summary>
        internal static string SignalName_CoolerTachoEvaporatorFan1 {
            get {
                // Same naming as the condenser fans: no suffix for the first fan, "1" for the
                // second.
                return ResourceManager.GetString("SignalName_CoolerTachoEvaporatorFan1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verzögerungssensor.
        /// </summary>
        internal static string SignalName_DelaySensor {
            get {
                return ResourceManager.GetString("SignalName_DelaySensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detektorsignal.
        /// </summary>
        internal static string SignalName_DetectorSignal {
            get {
                return ResourceManager.GetString("SignalName_DetectorSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detektorsignal FLD.
        /// </summary>
        internal static string SignalName_DetectorSignalFLD {
            get {
                return ResourceManager.GetString("SignalName_DetectorSignalFLD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detektorsignal FLD 2.
        /// </summary>
        internal static string SignalName_DetectorSignalFLD2 {
            get {
                return ResourceManager.GetString("SignalName_DetectorSignalFLD2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detektorsignal - RID.
        /// </summary>
        internal static string SignalName_DetectorSignalRID {
            get {
                return ResourceManager.GetString("SignalName_DetectorSignalRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detektorsignal UIB.
        /// </summary>
        internal static string SignalName_DetectorSignalUIB {
            get {
                return ResourceManager.GetString("SignalName_DetectorSignalUIB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verdampferüberhitzungssensor.
        /// </summary>
        internal static string SignalName_EvaporatorSuperheatSensor {
            get {
                return ResourceManager.GetString("SignalName_EvaporatorSuperheatSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heizungsstrom.
        /// </summary>
        internal static string SignalName_HeaterCurrent {
            get {
                return ResourceManager.GetString("SignalName_HeaterCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heizleistung.
        /// </summary>
        internal static string SignalName_HeaterPower {
            get {
                return ResourceManager.GetString("SignalName_HeaterPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heizgerätespannung.
        /// </summary>
        internal static string SignalName_HeaterVoltage {
            get {
                return ResourceManager.GetString("SignalName_HeaterVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Untere Hotelsensor.
        /// </summary>
        internal static string SignalName_LowerHotelSensor {
            get {
                return ResourceManager.GetString("SignalName_LowerHotelSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gleitender Mittelwert.
        /// </summary>
        internal static string SignalName_MovingAverage {
            get {
                return ResourceManager.GetString("SignalName_MovingAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Original.
        /// </summary>
        internal static string SignalName_Original {
            get {
                // The word is identical in both languages, but it still comes from resources and
                // follows the culture fallback.
                return ResourceManager.GetString("SignalName_Original", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperatur Kühler PT1000.
        /// </summary>
        internal static string SignalName_TempCoolerPT1000 {
            get {
                return ResourceManager.GetString("SignalName_TempCoolerPT1000", resourceCulture);
            }
        }
    }
}
