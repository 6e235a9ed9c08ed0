/*
 * Top-level holder whose data field carries one ResultHolder.
 */
using System;

[Serializable]
public class ResponseHolder {
  public ResultHolder data;
}
