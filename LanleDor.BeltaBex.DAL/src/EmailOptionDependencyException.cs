/*
 * Exception with a fixed message that carries an array of sensor group email options; the
 * constructor keeps the caller's array reference, so later changes to its elements show through.
 */
using System;
using LanleDor.BeltaBex.DAL.Model;

namespace LanleDor.BeltaBex.DAL; 
public class EmailOptionDependencyException : Exception {
    private const string DefaultMessage = "A dependency violation occured.";


    public EmailOptionDependencyException(EmailSensorGroupEmailOptions[] sensorGroupOptions) : base (DefaultMessage) 
        => SensorGroupOptions = sensorGroupOptions;
    
    public EmailSensorGroupEmailOptions[] SensorGroupOptions { get; private set; }
}
