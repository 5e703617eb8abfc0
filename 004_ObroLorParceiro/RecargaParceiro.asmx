<%@ WebService Language="C#" Class="ObroLor.Parceiro.RecargaParceiro" %>
